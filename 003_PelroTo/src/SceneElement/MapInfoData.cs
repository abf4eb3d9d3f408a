/*
 * Reads and writes a binary scene-information file and builds file paths for related map assets.
 * The binary layout is a fixed header of section counts, absolute offsets and byte lengths,
 * followed by the sections themselves. SaveScene collects scene components under a root
 * GameObject, writes a placeholder header, writes each section while recording where it starts and
 * ends, then seeks back and rewrites the header. Load reads and checks the header, then hands it
 * to MapBody, which seeks to each non-empty section and fills per-type record objects, grouping
 * monster, collection and usable-object records by id. The path helpers switch between
 * project-relative editor folders and a runtime asset root depending on whether the application is
 * playing, and LoadScene rebuilds an editable hierarchy from an XML file plus waypoint and
 * patrol-path byte files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using UnityEngine;

namespace SceneElement
{
    /// <summary>
    /// Static container for the binary map-info format, the file naming constants, the path
    /// builders and the save and load entry points; it keeps no state of its own.
    /// </summary>
    public static class MapInfoData
    {
        /// <summary>
        /// Fixed-layout header: the four-byte tag, then version, headerSize and fileSize, then
        /// twelve (count, offset, length) triples, for thirty-nine Int32 values after the tag. Save
        /// writes every field whatever its value, so it produces the same bytes in the same order
        /// each time, which lets SaveScene write it once as a placeholder and overwrite it in place
        /// later.
        /// </summary>
        public class MapHeader
        {
            /// <summary>
            /// Save writes this constant rather than the version field, and Read rejects any file
            /// whose stored version differs from it, so raising it makes every file written with
            /// the old value fail to load.
            /// </summary>
            public const int Version = 1;

            /// <summary>
            /// Four ASCII bytes expected at the start of every file; Read compares the first four
            /// bytes against them element by element.
            /// </summary>
            public static byte[] Tag = { (byte)'S', (byte)'C', (byte)'E', (byte)'N' };

			/// <summary>
			/// Filled by Read from the stream; Save ignores it and writes Tag instead.
			/// </summary>
			public byte[] tag = new byte[4];
			public int version = MapInfoData.MapHeader.Version;

			/// <summary>
			/// Byte position right after the header; SaveScene sets it from the stream position
			/// once the placeholder header is written, and the first section starts there.
			/// </summary>
			public int headerSize;
            /// <summary>
            /// Total bytes written including the trailing end marker, set by SaveScene just before
            /// the header is rewritten.
            /// </summary>
            public int fileSize;

            /// <summary>
            /// Each section is described by a record count, an absolute offset from the start of
            /// the file and a length in bytes; the -1 offset stays in place when a section is never
            /// written, and MapBody only seeks when the count is positive.
            /// </summary>
            public int numTrigger;
            public int triggerDataOffset = -1;
            public int triggerDataLength;

            public int numNpcStub;
            public int npcDataOffset = -1;
            public int npcDataLength;

            public int numMonsterStub;
            public int monsterDataOffset = -1;
            public int monsterDataLength;

            public int numSpawnPoint;
            public int spawnPointDataOffset = -1;
            public int spawnPointDataLength;

            public int numWaypoint;
            public int wayPointDataOffset = -1;
            public int wayPointDataLength;

            public int numCollectionStub;
            public int collectionDataOffset = -1;
            public int collectionLength;

            public int numUseableObjStub;
            public int useableObjDataOffset = -1;
            public int useableObjLength;

            public int numDynamicBlocker;
            public int dynamicBlockerDataOffset = -1;
            public int dynamicBlockerDataLength;

            public int numPatrolPoint;
            public int patrolPointDataOffset = -1;
            public int patrolPointDataLength;

            public int numReservedObj_1;
            public int reservedObjDataOffset_1 = -1;
            public int reservedObjDataLength_1;

            public int numReservedObj_2;
            public int reservedObjDataOffset_2 = -1;
            public int reservedObjDataLength_2;

            public int numReservedObj_3;
            public int reservedObjDataOffset_3 = -1;
            public int reservedObjDataLength_3;

            /// <summary>
            /// Writes fields in a fixed order that Read mirrors exactly; adding, removing or
            /// reordering a field here must be matched in Read, or every later field will be read
            /// from the wrong bytes.
            /// </summary>
            public void Save(BinaryWriter w)
            {
                // Four bytes are written, matching the four-byte read at the start of Read.
                Common.BinSerializer.Write_BytesFixSize(w, Tag, (ushort)4);
                // save the data version
                Common.BinSerializer.Write_Int32(w, MapInfoData.MapHeader.Version);

                // On SaveScene's first call these are still zero and the offsets still -1; the
                // values become real only on the second call after seeking back to the start.
                Common.BinSerializer.Write_Int32(w, headerSize);
                Common.BinSerializer.Write_Int32(w, fileSize);

                Common.BinSerializer.Write_Int32(w, numTrigger);
                Common.BinSerializer.Write_Int32(w, triggerDataOffset);
                Common.BinSerializer.Write_Int32(w, triggerDataLength);

                Common.BinSerializer.Write_Int32(w, numNpcStub);
                Common.BinSerializer.Write_Int32(w, npcDataOffset);
                Common.BinSerializer.Write_Int32(w, npcDataLength);

                Common.BinSerializer.Write_Int32(w, numMonsterStub);
                Common.BinSerializer.Write_Int32(w, monsterDataOffset);
                Common.BinSerializer.Write_Int32(w, monsterDataLength);

                Common.BinSerializer.Write_Int32(w, numSpawnPoint);
                Common.BinSerializer.Write_Int32(w, spawnPointDataOffset);
                Common.BinSerializer.Write_Int32(w, spawnPointDataLength);

                Common.BinSerializer.Write_Int32(w, numWaypoint);
                Common.BinSerializer.Write_Int32(w, wayPointDataOffset);
                Common.BinSerializer.Write_Int32(w, wayPointDataLength);

                Common.BinSerializer.Write_Int32(w, numCollectionStub);
                Common.BinSerializer.Write_Int32(w, collectionDataOffset);
                Common.BinSerializer.Write_Int32(w, collectionLength);

                Common.BinSerializer.Write_Int32(w, numUseableObjStub);
                Common.BinSerializer.Write_Int32(w, useableObjDataOffset);
                Common.BinSerializer.Write_Int32(w, useableObjLength);

                Common.BinSerializer.Write_Int32(w, numDynamicBlocker);
                Common.BinSerializer.Write_Int32(w, dynamicBlockerDataOffset);
                Common.BinSerializer.Write_Int32(w, dynamicBlockerDataLength);

                Common.BinSerializer.Write_Int32(w, numPatrolPoint);
                Common.BinSerializer.Write_Int32(w, patrolPointDataOffset);
                Common.BinSerializer.Write_Int32(w, patrolPointDataLength);

                Common.BinSerializer.Write_Int32(w, numReservedObj_1);
                Common.BinSerializer.Write_Int32(w, reservedObjDataOffset_1);
                Common.BinSerializer.Write_Int32(w, reservedObjDataLength_1);

                Common.BinSerializer.Write_Int32(w, numReservedObj_2);
                Common.BinSerializer.Write_Int32(w, reservedObjDataOffset_2);
                Common.BinSerializer.Write_Int32(w, reservedObjDataLength_2);

                Common.BinSerializer.Write_Int32(w, numReservedObj_3);
                Common.BinSerializer.Write_Int32(w, reservedObjDataOffset_3);
                Common.BinSerializer.Write_Int32(w, reservedObjDataLength_3);
            }

            /// <summary>
            /// Returns false as soon as the tag or version does not match, leaving the fields that
            /// follow at their previous values; it does not check that the offsets or lengths fit
            /// inside the file.
            /// </summary>
            public bool Read(BinaryReader r)
            {
                tag = Common.BinSerializer.Read_BytesFixSize(r, (ushort)4);
                // SequenceEqual compares contents, so a file starting with any other four bytes is
                // rejected before the version is read.
                if (!tag.SequenceEqual(Tag))
                {
                    return false;
                }

                version = Common.BinSerializer.Read_Int32(r);
                if (version != Version)
                {
                    return false;
                }

                // The remaining fields are read in the exact order Save wrote them.
                headerSize = Common.BinSerializer.Read_Int32(r);
                fileSize = Common.BinSerializer.Read_Int32(r);

                numTrigger = Common.BinSerializer.Read_Int32(r);
                triggerDataOffset = Common.BinSerializer.Read_Int32(r);
                triggerDataLength = Common.BinSerializer.Read_Int32(r);

                numNpcStub = Common.BinSerializer.Read_Int32(r);
                npcDataOffset = Common.BinSerializer.Read_Int32(r);
                npcDataLength = Common.BinSerializer.Read_Int32(r);

                numMonsterStub = Common.BinSerializer.Read_Int32(r);
                monsterDataOffset = Common.BinSerializer.Read_Int32(r);
                monsterDataLength = Common.BinSerializer.Read_Int32(r);

                numSpawnPoint = Common.BinSerializer.Read_Int32(r);
                spawnPointDataOffset = Common.BinSerializer.Read_Int32(r);
                spawnPointDataLength = Common.BinSerializer.Read_Int32(r);

                numWaypoint = Common.BinSerializer.Read_Int32(r);
                wayPointDataOffset = Common.BinSerializer.Read_Int32(r);
                wayPointDataLength = Common.BinSerializer.Read_Int32(r);

                numCollectionStub = Common.BinSerializer.Read_Int32(r);
                collectionDataOffset = Common.BinSerializer.Read_Int32(r);
                collectionLength = Common.BinSerializer.Read_Int32(r);

                numUseableObjStub = Common.BinSerializer.Read_Int32(r);
                useableObjDataOffset = Common.BinSerializer.Read_Int32(r);
                useableObjLength = Common.BinSerializer.Read_Int32(r);

                numDynamicBlocker = Common.BinSerializer.Read_Int32(r);
                dynamicBlockerDataOffset = Common.BinSerializer.Read_Int32(r);
                dynamicBlockerDataLength = Common.BinSerializer.Read_Int32(r);

                numPatrolPoint = Common.BinSerializer.Read_Int32(r);
                patrolPointDataOffset = Common.BinSerializer.Read_Int32(r);
                patrolPointDataLength = Common.BinSerializer.Read_Int32(r);

                numReservedObj_1 = Common.BinSerializer.Read_Int32(r);
                reservedObjDataOffset_1 = Common.BinSerializer.Read_Int32(r);
                reservedObjDataLength_1 = Common.BinSerializer.Read_Int32(r);

                numReservedObj_2 = Common.BinSerializer.Read_Int32(r);
                reservedObjDataOffset_2 = Common.BinSerializer.Read_Int32(r);
                reservedObjDataLength_2 = Common.BinSerializer.Read_Int32(r);

                numReservedObj_3 = Common.BinSerializer.Read_Int32(r);
                reservedObjDataOffset_3 = Common.BinSerializer.Read_Int32(r);
                reservedObjDataLength_3 = Common.BinSerializer.Read_Int32(r);
                
                // Reaching here means only that the tag and version matched; the counts and
                // offsets are taken as written.
                return true;
            }
        }

        /// <summary>
        /// Holds the records parsed from one file, using the header passed to its constructor to
        /// find each section. Triggers, NPC stubs, spawn points and waypoints are kept in file
        /// order; monster, collection and usable-object records are grouped in dictionaries keyed
        /// by their m_id.
        /// </summary>
        public class MapBody
        {
            /// <summary>
            /// Each property returns the body's own list or dictionary instance, so changes a
            /// caller makes are seen by every other holder of this body.
            /// </summary>
            public List<TriggerData> mapTriggers
            {
                get
                {
                    return triggers;
                }
            }

            public List<NpcStubData> mapNpcStubs
            {
                get
                {
                    return npcStubs;
                }
            }

            public List<SpawnPointData> mapSpawnPoints
            {
                get
                {
                    return spawnPoints;
                }
            }

            public List<WayPointData> mapWayPoints
            {
                get
                {
                    return wayPoints;
                }
            }

            public Dictionary<int, List<MonsterStubData>> mapMonsterStubs
            {
                get
                {
                    return monsterStubs;
                }
            }

            public Dictionary<int, List<CollectionData>> mapCollections
            {
                get
                {
                    return collections;
                }
            }

            public Dictionary<int, List<UseableObjData>> mapUseableObjs
            {
                get
                {
                    return useableObjs;
                }
            }

            /// <summary>
            /// Supplies the counts and absolute offsets for Read; it must come from a successful
            /// MapHeader.Read on the same file.
            /// </summary>
            private MapInfoData.MapHeader myHeader;
            
            List<TriggerData> triggers = new List<TriggerData>();
            List<NpcStubData> npcStubs = new List<NpcStubData>();
            List<SpawnPointData> spawnPoints = new List<SpawnPointData>();
            List<WayPointData> wayPoints = new List<WayPointData>();
            /// <summary>
            /// Keyed by record id; several records sharing an id end up in the same list, in the
            /// order they appear in the file.
            /// </summary>
            Dictionary<int, List<MonsterStubData>> monsterStubs = new Dictionary<int, List<MonsterStubData>>();
            Dictionary<int, List<CollectionData>> collections = new Dictionary<int, List<CollectionData>>();
            Dictionary<int, List<UseableObjData>> useableObjs = new Dictionary<int, List<UseableObjData>>();

            public MapBody(MapInfoData.MapHeader header)
            {
                myHeader = header;
            }

            /// <summary>
            /// Visits each section that has a positive count, seeks to its absolute offset and
            /// reads that many records back to back. A record whose FillData returns false is
            /// dropped, but its bytes have already been consumed, so the next record still starts
            /// in the right place. Sections are located by offset, so the order SaveScene writes
            /// them in does not have to match the order they are read here.
            /// </summary>
            public bool Read(BinaryReader r)
            {
                // Only IOException is caught here, which includes EndOfStreamException from a
                // truncated section; records read before the failure stay in the collections. Any
                // other exception propagates to the caller, which in Load logs it and returns
                // null.
                try
                {
                    //读取trigger数据
                    if (myHeader.numTrigger > 0)
                    {
                        // Offsets are measured from the start of the file, matching the stream
                        // positions SaveScene recorded, so SeekOrigin.Begin is needed whatever
                        // position the header read left the reader at.
                        r.BaseStream.Seek(myHeader.triggerDataOffset, SeekOrigin.Begin);
                        // The loop count comes from the header, not from the section length, so
                        // every record must be exactly as many bytes as FillData consumes or the
                        // later records in this section are misread.
                        for (int i = 0; i < myHeader.numTrigger; ++i)
                        {
                            TriggerData tr = new TriggerData();
                            if (tr.FillData(r))
                            {
                                triggers.Add(tr);
                            }
                        }
                    }

                    if (myHeader.numNpcStub > 0)
                    {
                        r.BaseStream.Seek(myHeader.npcDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numNpcStub; ++i)
                        {
                            NpcStubData npc = new NpcStubData();
                            if (npc.FillData(r))
                            {
                                npcStubs.Add(npc);
                            }
                        }
                    }

                    if (myHeader.numSpawnPoint > 0)
                    {
                        r.BaseStream.Seek(myHeader.spawnPointDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numSpawnPoint; ++i)
                        {
                            SpawnPointData sd = new SpawnPointData();
                            if (sd.FillData(r))
                            {
                                spawnPoints.Add(sd);
                            }
                        }
                    }

                    if (myHeader.numMonsterStub > 0)
                    {
                        r.BaseStream.Seek(myHeader.monsterDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numMonsterStub; ++i)
                        {
                            MonsterStubData ms = new MonsterStubData();
                            if (ms.FillData(r))
                            {
                                // Worked case: stubs with ids 5, 5 and 9 give monsterStubs[5]
                                // holding the first two in file order and monsterStubs[9] holding
                                // the third.
                                List<MonsterStubData> list = null;
                                monsterStubs.TryGetValue(ms.m_id, out list);
                                if (list == null)
                                {
                                    list = new List<MonsterStubData>();
                                }

                                list.Add(ms);
                                // The write-back matters only when the list was just created; for
                                // an existing key it stores the same list again.
                                monsterStubs[ms.m_id] = list;
                            }
                        }
                    }

                    if (myHeader.numWaypoint > 0)
                    {
                        r.BaseStream.Seek(myHeader.wayPointDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numWaypoint; ++i)
                        {
                            WayPointData wp = new WayPointData();
                            if (wp.FillData(r))
                            {
                                wayPoints.Add(wp);
                            }
                        }
                    }

                    if (myHeader.numCollectionStub > 0)
                    {
                        r.BaseStream.Seek(myHeader.collectionDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numCollectionStub; ++i)
                        {
                            CollectionData cd = new CollectionData();
                            if (cd.FillData(r))
                            {
                                // Same grouping by m_id as the monster stubs.
                                List<CollectionData> list = null;
                                collections.TryGetValue(cd.m_id, out list);
                                if (list == null)
                                {
                                    list = new List<CollectionData>();
                                }

                                list.Add(cd);
                                collections[cd.m_id] = list;

                            }
                        }
                    }

                    if (myHeader.numUseableObjStub > 0)
                    {
                        r.BaseStream.Seek(myHeader.useableObjDataOffset, SeekOrigin.Begin);
                        for (int i = 0; i < myHeader.numUseableObjStub; ++i)
                        {
                            // Usable objects are grouped by id in the same way; the header's count
                            // alone decides whether this section is read at all.
                            UseableObjData cd = new UseableObjData();
                            if (cd.FillData(r))
                            {
                                List<UseableObjData> list = null;
                                useableObjs.TryGetValue(cd.m_id, out list);
                                if (list == null)
                                {
                                    list = new List<UseableObjData>();
                                }

                                list.Add(cd);
                                useableObjs[cd.m_id] = list;

                            }
                        }
                    }

                }
                catch (IOException e)
                {
                    LogFile.Instance.Log("Save MapInfo data failed! " + e);
                }

                // Returns true whether or not the catch above ran; after a logged I/O failure,
                // whatever records were read before it remain, and Load returns that body.
                return true;
            }
        }

        public const string FileSuffixName = "_MapInfo";
        /// <summary>
        /// Appended after the map name and optional suffix: for map city with suffix night,
        /// SaveScene writes city_night_MapInfo.bytes.
        /// </summary>
        public const string FileExtName = "_MapInfo.bytes";
        public const string XmlExtName = "_MapInfo.xml";
        
        public const string MapInfoFolderName = "MapInfo";
        /// <summary>
        /// LoadScene appends these to the same base name as the XML file, giving for example
        /// &lt;MapInfoPath&gt;/city_wayPoint.bytes and &lt;MapInfoPath&gt;/city_PatrolPath.bytes.
        /// </summary>
        public const string WayPointByteName = "_wayPoint.bytes";
		public const string PatrolPathByteName = "_PatrolPath.bytes";
		public const string PathGridByteName = "_PathGrid.bytes";
        
        /// <summary>
        /// Relative path used by MakeMinimapImageFilePath; the editor variant below is the same
        /// folder under Assets/Resources.
        /// </summary>
        public const string MinimapImagePath = "Textures/map";
        public const string EditorMinimapImagePath = "Assets/Resources/Textures/map";
        
        /// <summary>
        /// Application.isPlaying is false when editor code runs outside play mode, so editor tools
        /// get the project-relative StreamingAssets folder, while a running game builds the path
        /// from ProjectPath.GetAssetRoot().
        /// </summary>
        public static string MapInfoPath
        {
            get
            {
                if (!Application.isPlaying)
                {
                    return MapInfoPath_Editor;
                }

                return string.Format("{0}/MapInfo", Common.ProjectPath.GetAssetRoot());
            }
        }

        public static string MapInfoPath_Editor
        {
            get
            {
                return "Assets/StreamingAssets/MapInfo";
            }
        }

        /// <summary>
        /// Same switch as MapInfoPath with a Minimap subfolder; MinimapCameraInfoPath returns the
        /// identical folder, so camera json files and minimap byte files share one directory.
        /// </summary>
        public static string MinimapInfoPath
        {
            get
            {
                if (!Application.isPlaying)
                {
                    return "Assets/StreamingAssets/MapInfo/Minimap";
                }

                return string.Format("{0}/MapInfo/Minimap", Common.ProjectPath.GetAssetRoot());
            }
        }

        public static string MinimapCameraInfoPath
        {
            get
            {
                if (!Application.isPlaying)
                {
                    return "Assets/StreamingAssets/MapInfo/Minimap";
                }

                return string.Format("{0}/MapInfo/Minimap", Common.ProjectPath.GetAssetRoot());
            }
        }

        /// <summary>
        /// Uses a PathGridRunTime folder beside MapInfo rather than inside it, with the same editor
        /// and runtime switch.
        /// </summary>
        public static string PathGridPath
        {
            get
            {
                if (!Application.isPlaying)
                {
                    return "Assets/StreamingAssets/PathGridRunTime";
                }

                return string.Format("{0}/PathGridRunTime", Common.ProjectPath.GetAssetRoot());
            }
        }

        /// <summary>
        /// Turns an optional suffix into the separator-prefixed part of a file name: night becomes
        /// _night, while null or empty yields nothing, so the builders below produce
        /// city_MapInfo.xml or city_night_MapInfo.xml.
        /// </summary>
        static string FixSuffix(string suffix)
        {
            if (!string.IsNullOrEmpty(suffix))
            {
                return "_" + suffix;
            }
            return string.Empty;
        }

        public static string MakeMapInfoFileName(string name, string suffix = null)
        {
            return string.Format("{0}{1}{2}", name, FixSuffix(suffix), XmlExtName);
        }

        public static string MakeMinimapInfoFileName(string name, string suffix = null)
        {
            return string.Format("{0}{1}{2}", name, FixSuffix(suffix), FileExtName);
        }

        /// <summary>
        /// Example: name city and suffix night give &lt;MapInfoPath&gt;/city_night_MapInfo.xml, the
        /// same file LoadScene opens for those arguments.
        /// </summary>
        public static string MakeMapInfoFilePath(string name, string suffix = null)
        {
            return string.Format("{0}/{1}{2}{3}", MapInfoPath, name, FixSuffix(suffix), XmlExtName);
        }

        public static string MakeMinimapInfoFilePath(string name, string suffix = null)
        {
            return string.Format("{0}/{1}{2}{3}", MinimapInfoPath, name, FixSuffix(suffix), FileExtName);
        }

        public static string MakePathGridFilePath(string name, string suffix = null)
        {
            // Pairs the runtime path-grid folder with the _PathGrid.bytes ending, e.g.
            // <PathGridPath>/city_PathGrid.bytes when no suffix is given.
            return string.Format("{0}/{1}{2}{3}", PathGridPath, name, FixSuffix(suffix), PathGridByteName);
        }

        /// <summary>
        /// 得到小地图图片文件的路径
        /// </summary>
        /// <param name="name">地图名字</param>
        /// <returns>返回小地图图片文件路径</returns>
        public static string MakeMinimapImageFilePath(string name, int id = 0)
        {
            // Id 0 selects the map's main image and any other id is appended: name city with id 2
            // gives Textures/map/city/city_2.png, while id 0 gives Textures/map/city/city.png.
            if (id == 0)
            {
                return string.Format("{0}/{1}/{2}.png", MinimapImagePath, name, name);
            }
            else
            {
                return string.Format("{0}/{1}/{2}_{3}.png", MinimapImagePath, name, name, id);
            }
        }

        /// <summary>
        /// Same naming as MakeMinimapImageFilePath but rooted at the full Assets/Resources path,
        /// for editor code working with the image files directly.
        /// </summary>
        public static string MakeEditorMinimapImageFilePath(string name, int id = 0)
        {
            if (id == 0)
            {
                return string.Format("{0}/{1}/{2}.png", EditorMinimapImagePath, name, name);
            }
            else
            {
                return string.Format("{0}/{1}/{2}_{3}.png", EditorMinimapImagePath, name, name, id);
            }
        }

        /// <summary>
        /// Camera info is a json file directly in the minimap folder, not in a per-map subfolder:
        /// city with id 3 gives &lt;MinimapCameraInfoPath&gt;/city_3.json.
        /// </summary>
        public static string MakeMinimapCameraInfoFilePath(string name, int id = 0)
        {
            if (id == 0)
            {
                return string.Format("{0}/{1}.json", MinimapCameraInfoPath, name);
            }
            else
            {
                return string.Format("{0}/{1}_{2}.json",
                    MinimapCameraInfoPath, name, id);
            }
        }

        /// <summary>
        /// Returns null for a wrong tag or version, and when an exception is thrown while opening
        /// or parsing the file. The stream is closed in every case.
        /// </summary>
        public static SceneElement.MapInfoData.MapBody Load(string fullPath)
        {
            // Declared outside the try so the finally block can close it even when a later step
            // throws.
            FileStream fsRead = null;
            try
            {
                fsRead = new FileStream(fullPath, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fsRead);

                // read map header
                SceneElement.MapInfoData.MapHeader header = new SceneElement.MapInfoData.MapHeader();
                // A file with a wrong tag or version is rejected before any section is read.
                if (!header.Read(r))
                {
                    return null;
                }
                r.BaseStream.Seek(0, SeekOrigin.Begin);

                // The body keeps this header and uses its counts and absolute offsets to reach
                // each section.
                SceneElement.MapInfoData.MapBody body = new SceneElement.MapInfoData.MapBody(header);
                if (body.Read(r))
                {
                    return body;
                }
            }
            catch (Exception e)
            {
                // This catch takes any exception, including ones MapBody.Read lets through, and
                // execution then falls through to return null.
                LogFile.Instance.LogError("Load MapInfo data failed!\n{0}", e.ToString());
            }
            finally
            {
                if (fsRead != null)
                {
                    fsRead.Close();
                }
            }
            return null;
        }

        public static GameObject LoadScene(string fullPath)
        {
            FileStream fsRead = null;
            try
            {
                fsRead = new FileStream(fullPath, FileMode.Open, FileAccess.Read);
                BinaryReader r = new BinaryReader(fsRead);

                // read map header
                SceneElement.MapInfoData.MapHeader header = new SceneElement.MapInfoData.MapHeader();
                header.Read(r);
            }
            catch (IOException e)
            {
                LogFile.Instance.Log("Read MapInfo data failed! " + e);
            }
            finally
            {
                if (fsRead != null)
                {
                    fsRead.Close();
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the binary map-info file for the scene under root into path. The output name is
        /// the last slash-separated part of name, cut at its first dot, plus the optional suffix
        /// and _MapInfo.bytes: Scenes/city.unity with suffix night gives
        /// path/city_night_MapInfo.bytes. Besides writing, it renames and renumbers components in
        /// the scene. Returns true when every write completes; I/O errors are logged and give
        /// false, while other exceptions are not caught here.
        /// </summary>
        public static bool SaveScene(string path, string name, GameObject root, string suffix = null)
        {
            string[] addresses = name.Split(new char[1] { '/' });

            if(0 == addresses.Length)
                return false;

            string fileName;
            // IndexOf finds the first dot, so a.b.unity is cut to a.
            int ctrlPos = addresses[addresses.Length-1].IndexOf('.');
            if (-1 != ctrlPos)
            {
                fileName = addresses[addresses.Length-1].Substring(0, ctrlPos);
            }
            else
            {
                fileName = addresses[addresses.Length-1];
            }

            if (!string.IsNullOrEmpty(suffix))
            {
                fileName = fileName + '_' + suffix;
            }

            fileName += FileExtName;

            FileStream fsWrite = null;
            try
            {
                // The true argument includes components on inactive objects, so disabled elements
                // are still saved and numbered.
                WayPoint[] wayPoints = root.GetComponentsInChildren<WayPoint>(true);
				PatrolPoint [] patrolPoints = root.GetComponentsInChildren<PatrolPoint>(true);

                // A scene without waypoints is only logged; saving continues and writes an empty
                // waypoint section.
                if (wayPoints.Length == 0)
                {
                    LogFile.Instance.LogError("No WayPoint for this scene! Please add WayPoint for this scene: " + name);
                }

                Trigger[] triggers = root.GetComponentsInChildren<Trigger>(true);
                NpcStub[] npcStubs = root.GetComponentsInChildren<NpcStub>(true);
                SpawnPoint[] spawnPoints = root.GetComponentsInChildren<SpawnPoint>(true);
                MonsterStub[] monsterStubs = root.GetComponentsInChildren<MonsterStub>(true);
                CollectionStub[] collectionStubs = root.GetComponentsInChildren<CollectionStub>(true);
                DynamicBlocker[] dynamicBlockers = root.GetComponentsInChildren<DynamicBlocker>(true);

                fsWrite = new FileStream(path + "/" + fileName, FileMode.Create, FileAccess.Write);
                BinaryWriter w = new BinaryWriter(fsWrite);

                // save header dummy
                SceneElement.MapInfoData.MapHeader header = new SceneElement.MapInfoData.MapHeader();
                // The placeholder reserves the header's bytes at the start of the file; its zero
                // counts and -1 offsets are overwritten once all sections are written.
                header.Save(w);

                // save header data
                header.headerSize = (int)w.BaseStream.Position;
                header.numTrigger = triggers.Length;
                header.triggerDataOffset = (int)w.BaseStream.Position;

                // Trigger ids are reassigned 1 to n in hierarchy order on every save, replacing
                // any id a trigger had; the id is set before Serialize so the new value is part of
                // the written record.
                for (int i = 0; i < triggers.Length; ++i)
                {
                    triggers[i].m_id = i + 1;
                    triggers[i].Serialize(w);
                }
                // Each section's length is the distance the stream moved while writing it:
                // triggers written from offset 200 up to 440 would record a length of 240.
                header.triggerDataLength = (int)w.BaseStream.Position - header.triggerDataOffset;

                // Spawn points are written before NPC stubs although MapBody reads NPC stubs
                // first; this works because each section is found by its recorded offset.
                header.numSpawnPoint = spawnPoints.Length;
                header.spawnPointDataOffset = (int)w.BaseStream.Position;

                for (int i = 0; i < spawnPoints.Length; ++i)
                {
                    spawnPoints[i].Serialize(w);
                }
                header.spawnPointDataLength = (int)w.BaseStream.Position - header.spawnPointDataOffset;

                header.numNpcStub = npcStubs.Length;
                header.npcDataOffset = (int)w.BaseStream.Position;

                for (int i = 0; i < npcStubs.Length; ++i)
                {
                    npcStubs[i].Serialize(w);
                }
                header.npcDataLength = (int)w.BaseStream.Position - header.npcDataOffset;

                header.numMonsterStub = monsterStubs.Length;
                header.monsterDataOffset = (int)w.BaseStream.Position;

                for (int i = 0; i < monsterStubs.Length; ++i)
                {
                    monsterStubs[i].Serialize(w);
                }
                header.monsterDataLength = (int)w.BaseStream.Position - header.monsterDataOffset;

                header.numCollectionStub = collectionStubs.Length;
                header.collectionDataOffset = (int)w.BaseStream.Position;

                for (int i = 0; i < collectionStubs.Length; ++i)
                {
                    collectionStubs[i].Serialize(w);
                }
                header.collectionLength = (int)w.BaseStream.Position - header.collectionDataOffset;

                header.numDynamicBlocker = dynamicBlockers.Length;
                header.dynamicBlockerDataOffset = (int)w.BaseStream.Position;

                for (int i = 0; i < dynamicBlockers.Length; ++i)
                {
                    dynamicBlockers[i].Serialize(w);
                }
                header.dynamicBlockerDataLength = (int)w.BaseStream.Position - header.dynamicBlockerDataOffset;

                // Among waypoints whose object is named exactly WayPoint, the first keeps that
                // name and the rest get _1, _2 and so on in hierarchy order, so three such objects
                // become WayPoint, WayPoint_1 and WayPoint_2. Waypoints with other names are
                // untouched. The rename changes the scene objects themselves, not only the saved
                // data.
                if (wayPoints.Length != 0)
                {
                    WayPoint[] waypoints = System.Array.FindAll(wayPoints, delegate(WayPoint wp) { return wp.gameObject.name.Equals("WayPoint"); });
                    if (waypoints.Length != 0)
                    {
                        for (int i = 1; i < waypoints.Length; ++i)
                        {
                            waypoints[i].gameObject.name += string.Format("_{0}", i);
                        }
                    }
                }

                // Waypoint and patrol point ids are their 0-based positions in hierarchy order,
                // unlike trigger ids, which start at 1.
                for (int i = 0; i < wayPoints.Length; ++i)
                {
                    wayPoints[i].m_id = i;
                }

				for(int i = 0;i < patrolPoints.Length;i++)
				{
					patrolPoints[i].m_id = i;
				}

                header.numWaypoint = wayPoints.Length;
                header.wayPointDataOffset = (int)w.BaseStream.Position;

                foreach (WayPoint t in wayPoints)
                {
					// m_name is refreshed from the object name just before writing, so the
					// renaming above is what ends up in the file.
					t.m_name = t.name;
                    t.Serialize(w);
                }
                header.wayPointDataLength = (int)w.BaseStream.Position - header.wayPointDataOffset;

                // A four-byte end marker follows the last section; fileSize is taken after it, so
                // it counts the marker too.
                Common.BinSerializer.Write_StringFixSize(w, "EOF", (ushort)4);
                header.fileSize = (int)w.BaseStream.Position;

                // go back to the beginning to save the header
                w.Seek(0, SeekOrigin.Begin);
                // This overwrites the placeholder in place; the sizes match because Save writes
                // the same fields both times, so no section data is touched.
                header.Save(w);

                // The finally block still runs after this return and closes the stream before the
                // caller sees true.
                return true;
            }
            catch (IOException e)
            {
                LogFile.Instance.Log("Save MapInfo data failed! " + e);
            }
            finally
            {
                if (fsWrite != null)
                {
                    fsWrite.Close();
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the editable scene hierarchy for a map from the XML object tree at
        /// &lt;MapInfoPath&gt;/name[_suffix]_MapInfo.xml, plus waypoint and patrol-path data read
        /// from byte files sharing that base name. It returns a root object even when the XML file
        /// is missing or yields no tree, using an empty one in that case.
        /// </summary>
        public static GameObject LoadScene(string name, string suffix = null)
        {
            // This base name is shared by all three files read here; for city with suffix night it
            // is <MapInfoPath>/city_night.
            string baseName = MapInfoPath + '/' + name;
            if (!string.IsNullOrEmpty(suffix))
            {
                baseName = baseName + '_' + suffix;
            }

            string fileName = baseName + XmlExtName;

            GameObject rootGo = null;
            bool isFileExists = System.IO.File.Exists(fileName);
            if (isFileExists)
            {
                rootGo = ObjectSerializer.DeserializeTree(fileName);
            }
            else
            {
                LogFile.Instance.LogError("File Not Found!  Path:{0}", fileName);
            }

            // Falling back to an empty object lets the container setup below run in every case;
            // the second error is logged only when the file existed but produced no tree, since a
            // missing file was already reported.
            if (rootGo == null)
            {
                rootGo = new GameObject();
                if (isFileExists)
                {
                    LogFile.Instance.LogError("Load scene[{0}] failed!", name);
                }
            }

            // The root is renamed and its transform reset whatever the XML stored, so its children
            // are placed relative to the world origin.
            rootGo.name = "[SceneObjects]";
            rootGo.transform.position = Vector3.zero;
            rootGo.transform.rotation = Quaternion.identity;
            rootGo.transform.localScale = Vector3.one;

            Transform trigger = rootGo.transform.Find("[Trigger]");
            if (trigger != null)
            {
                Trigger[] triggers = trigger.GetComponentsInChildren<Trigger>(true);

                for (int i = 0; i < triggers.Length; ++i)
                {
                    Trigger tg = triggers[i];
                    // Only triggers still at the unset id -1 get a new one, taken from their index
                    // plus one among all triggers found; ids already set are kept, so ids -1, 7,
                    // -1 become 1, 7 and 3.
                    if (tg != null && tg.m_id == -1)
                    {
                        tg.m_id = i + 1;
                    }
                }
            }
            Transform wayPoints = rootGo.transform.Find("[WayPoint]");
            // Unity's bool conversion on a Transform is false for null, so a missing container is
            // created, placed at the origin, parented under the root and given the root's layer.
            if(!wayPoints)
            {
                GameObject go = new GameObject("[WayPoint]");
                wayPoints = go.transform;
                wayPoints.position = Vector3.zero;
                wayPoints.rotation = Quaternion.identity;
                wayPoints.localScale = Vector3.one;
                wayPoints.parent = rootGo.transform;
                wayPoints.gameObject.layer = rootGo.layer;
            }

            fileName = baseName + WayPointByteName;
            // Waypoints are loaded from the byte file into the container whether it came from the
            // XML or was just created.
            WayPointPlanData.LoadWayPointData(wayPoints.gameObject, fileName);


			// Patrol points get the same create-if-missing container and are then loaded from the
			// _PatrolPath.bytes file.
			Transform patrolPoints = rootGo.transform.Find("[PatrolPoint]");
			if(!patrolPoints)
			{
				GameObject go = new GameObject("[PatrolPoint]");
				patrolPoints = go.transform;
				patrolPoints.position = Vector3.zero;
				patrolPoints.rotation = Quaternion.identity;
				patrolPoints.localScale = Vector3.one;
				patrolPoints.parent = rootGo.transform;
				patrolPoints.gameObject.layer = rootGo.layer;
			}
			
			fileName = baseName + PatrolPathByteName;
			PatrolPathData.Load(patrolPoints.gameObject, fileName);
            return rootGo;
        }
    }
}

namespace SceneElement
{
    /// <summary>
    /// One record from the trigger section. FillData must consume every field written for a
    /// trigger, including the ones it discards, because the next trigger starts right after.
    /// </summary>
    public class TriggerData
    {
        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        /// <summary>
        /// Holds the raw y component of the stored rotation quaternion, not an angle.
        /// </summary>
        public float m_direction;
        public PelroTo.MessageId m_inMessageId;
        public List<string> m_inArgs;

        /// <summary>
        /// Reads the fields in file order, keeping only position, rotation y, name, id, the
        /// resolved message id and the first string list; the rest are read just to move the reader
        /// past them. Always returns true, so every trigger in the header's count is kept.
        /// </summary>
        public bool FillData(BinaryReader r)
        {
            m_pos = Common.BinSerializer.Read_Vector3(r);
            var rot = Common.BinSerializer.Read_Quaternion(r);
            m_direction = rot.y;
            m_name = Common.BinSerializer.Read_StringFixSize(r, (ushort)32);
            m_id = Common.BinSerializer.Read_Int32(r);

            // The volume type is read here but used only at the end, to choose how many shape
            // values follow the common fields.
            var type = (TriggerVolume.VolumeType)Common.BinSerializer.Read_Int32(r);
            string msgId = Common.BinSerializer.Read_StringFixSize(r, (ushort)32);
            Common.BinSerializer.Read_StringFixSize(r, (ushort)32);
            Common.BinSerializer.Read_StringFixSize(r, (ushort)32);
            Common.BinSerializer.Read_StringFixSize(r, (ushort)32);
            Common.BinSerializer.Read_Single(r);
            Common.BinSerializer.Read_Single(r);
            Common.BinSerializer.Read_Int32(r);
            m_inArgs = Common.BinSerializer.ReadList_String(r);

            // The message id is resolved from the raw string together with the argument list,
            // which is why the arguments are read before this call.
            m_inMessageId = Trigger.GetTriggerMessageId(msgId, m_inArgs);

            Common.BinSerializer.ReadList_String(r);

            // Box volumes carry two Vector3 values and sphere volumes a Vector3 and a float; any
            // other type reads no shape data, so a new volume type needs a case here or the
            // following trigger will be misread.
            switch (type)
            {
                case TriggerVolume.VolumeType.Box:
                    Common.BinSerializer.Read_Vector3(r);
                    Common.BinSerializer.Read_Vector3(r);
                    break;
                case TriggerVolume.VolumeType.Sphere:
                    Common.BinSerializer.Read_Vector3(r);
                    Common.BinSerializer.Read_Single(r);
                    break;
            }

            return true;
        }
    }

    /// <summary>
    /// One record from the NPC section: position, rotation, a fixed-size name read with size 32 and
    /// an Int32 id. The layout matches SpawnPointData and MonsterStubData below.
    /// </summary>
    public class NpcStubData
    {
        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r)
        {
            // position (12)
            m_pos = Common.BinSerializer.Read_Vector3(r);

            // rotation (16)
            var rot = Common.BinSerializer.Read_Quaternion(r);
            m_direction = rot.y;

            m_name = Common.BinSerializer.Read_StringFixSize(r, (ushort)32);
            m_id = Common.BinSerializer.Read_Int32(r);

            // An empty name marks the record as unusable and MapBody drops it, but its bytes are
            // already consumed, so the next record still lines up; m_appendMsg is not read from
            // the file and stays empty.
            return !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// Spawn point records use the same layout and the same empty-name rule as NPC stubs.
    /// </summary>
    public class SpawnPointData
    {
        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r)
        {
            // position (12)
            m_pos = Common.BinSerializer.Read_Vector3(r);

            // rotation (16)
            var rot = Common.BinSerializer.Read_Quaternion(r);
            m_direction = rot.y;

            m_name = Common.BinSerializer.Read_StringFixSize(r, (ushort)32);
            m_id = Common.BinSerializer.Read_Int32(r);

            return !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// Monster stub records share that layout; MapBody groups them by the m_id read here, so this
    /// value decides which list a stub joins.
    /// </summary>
    public class MonsterStubData
    {
        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        public float m_direction;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r)
        {
            // position (12)
            m_pos = Common.BinSerializer.Read_Vector3(r);

            // rotation (16)
            var rot = Common.BinSerializer.Read_Quaternion(r);
            m_direction = rot.y;

            m_name = Common.BinSerializer.Read_StringFixSize(r, (ushort)32);
            m_id = Common.BinSerializer.Read_Int32(r);

            return !string.IsNullOrEmpty(m_name);
        }
    }
}
