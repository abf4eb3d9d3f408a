/*
 * Tests for the Common data helpers. ConfigFile loads an XML or binary .par file and reads typed
 * values by dotted path, and SimplePoolSetting takes its pool tuning from a loaded config.
 * DataTableEx stores values by name and by index, and GlobalBuffer lends one reusable list per
 * element type. The config tests write their input to unique temp files and delete them in finally
 * blocks. The pool test also puts the static pool settings back so its values don't reach other
 * tests.
 */
using System;
using System.IO;
using System.Text;
using Common;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class CommonDataTests
    {
        /// <summary>
        /// Nodes nest by name, so "Root.SimplePool.DequeuePeriod" addresses a value. SimplePool's
        /// "[inherit]" entry names Root.Base, and that link is the only way Offset can be read
        /// through Root.SimplePool.
        /// </summary>
        const string ConfigXml =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<cfg>\n" +
            "  <n nodeType=\"childNode\" name=\"Root\">\n" +
            "    <n nodeType=\"childNode\" name=\"SimplePool\">\n" +
            "      <p nodeType=\"nodeProperty\">\n" +
            "        <v name=\"DequeuePeriod\" type=\"float\" value=\"30\"/>\n" +
            "        <v name=\"DequeuePercent\" type=\"float\" value=\"0.25\"/>\n" +
            "        <v name=\"PoolMinCount\" type=\"int\" value=\"4\"/>\n" +
            "        <v name=\"[inherit]\" type=\"string\" value=\"Root.Base\"/>\n" +
            "      </p>\n" +
            "    </n>\n" +
            "    <n nodeType=\"childNode\" name=\"Base\">\n" +
            "      <p nodeType=\"nodeProperty\">\n" +
            "        <v name=\"Offset\" type=\"vector3\" v0=\"1\" v1=\"2\" v2=\"3.5\"/>\n" +
            "      </p>\n" +
            "    </n>\n" +
            "  </n>\n" +
            "</cfg>\n";

        /// <summary>
        /// A random GUID in the name keeps parallel tests and reruns from colliding. An empty ext
        /// gives a path with no extension, which the .par test needs.
        /// </summary>
        static string TempPath(string ext)
        {
            return Path.Combine(Path.GetTempPath(), "common-" + Guid.NewGuid().ToString("N") + ext);
        }

        [Fact]
        public void ConfigFileFromXmlFeedsPoolSettings()
        {
            string path = TempPath(".xml");
            File.WriteAllText(path, ConfigXml);
            try
            {
                var cf = new ConfigFile();
                // Offset is declared only on Root.Base, so reading it through Root.SimplePool
                // below shows that the [inherit] entry is followed.
                Assert.True(cf.Load(path));
                Assert.Equal(30f, cf.GetFloat("Root.SimplePool.DequeuePeriod"));
                Assert.Equal(new Vector3(1, 2, 3.5f), cf.GetVector3("Root.SimplePool.Offset"));

                // Setting copies the config into static fields; the asserted 30, 0.25 and 4 are
                // the XML values.
                SimplePoolSetting.Setting(cf);
                Assert.Equal(30f, SimplePoolSetting.dequeuePeriod);
                Assert.Equal(0.25f, SimplePoolSetting.dequeuePercent);
                Assert.Equal(4, SimplePoolSetting.poolMinCount);
                // The path is empty again afterwards, so any path Setting pushed while reading has
                // been popped.
                Assert.Equal(string.Empty, cf.currentPath);
            }
            finally
            {
                // Restores the static pool settings (60, 0.1, 10) even when an assertion fails.
                SimplePoolSetting.Setting(60f, 0.1f, 10);
                File.Delete(path);
            }
        }

        /// <summary>
        /// A name is an int32 length, little-endian as BinaryWriter writes it, followed by that
        /// many ASCII bytes with no terminator.
        /// </summary>
        static void WriteName(BinaryWriter w, string name)
        {
            w.Write(name.Length);
            w.Write(Encoding.ASCII.GetBytes(name));
        }

        [Fact]
        public void ConfigFileFromParWithoutExtension()
        {
            // The file is created as basePath + ".par", but Load is given basePath alone, so it
            // must find the .par file without being told the extension.
            string basePath = TempPath("");
            using (var w = new BinaryWriter(File.Create(basePath + ".par")))
            {
                // Layout as written: node name, child count, property count, then each property as
                // name, type code and value, and after that the child nodes. Root has one child
                // (Camera) and one property (version); Camera has no children and two properties.
                WriteName(w, "Root");
                w.Write(1);     // children
                w.Write(1);     // properties
                WriteName(w, "version");
                w.Write(5);     // UINT
                w.Write(7);
                WriteName(w, "Camera");
                w.Write(0);
                w.Write(2);
                WriteName(w, "fov");
                w.Write(3);     // FLOAT, stored as double
                // BinaryWriter writes a double as 8 bytes.
                w.Write(45.5);
                WriteName(w, "title");
                w.Write(2);     // STRING, int16 length + UTF-8
                var title = Encoding.UTF8.GetBytes("主镜头");
                w.Write((short)title.Length);
                w.Write(title);
            }
            try
            {
                var cf = new ConfigFile();
                Assert.True(cf.Load(basePath));
                Assert.Equal(45.5, cf.GetDouble("Root.Camera.fov"));
                Assert.Equal("主镜头", cf.GetString("Root.Camera.title"));
                Assert.Equal(7u, cf.GetUInt("Root.version"));
                cf.PushPath("Root.Camera");
                // With Root.Camera pushed, "fov" resolves relative to it. GetInt drops the
                // fraction of the stored double: 45.5 reads as 45.
                Assert.Equal(45, cf.GetInt("fov"));
                cf.PopPath();
            }
            finally
            {
                File.Delete(basePath + ".par");
            }
        }

        [Fact]
        public void ConfigFileReportsMissingFilesAndTypeMismatches()
        {
            string path = TempPath(".xml");
            File.WriteAllText(path, ConfigXml);
            try
            {
                var cf = new ConfigFile();
                // Fresh GUID paths never exist. A missing .xml, a missing file with no extension
                // and a missing .par all return false rather than throwing, and the same object
                // still loads a real file afterwards.
                Assert.False(cf.Load(TempPath(".xml")));
                Assert.False(cf.Load(TempPath("")));
                Assert.False(cf.Load(TempPath(".par")));
                Assert.True(cf.Load(path));

                int n;
                // DequeuePeriod is stored as a float, so TryGet_Int refuses it instead of
                // converting. GetString on it gives an empty string, and a missing name reads as
                // 0.
                Assert.False(cf.TryGet_Int("Root.SimplePool.DequeuePeriod", out n));
                Assert.Equal(string.Empty, cf.GetString("Root.SimplePool.DequeuePeriod"));
                Assert.Equal(0, cf.GetInt("Root.SimplePool.Missing"));
                Assert.Equal(2, cf.GetChildCount("Root.SimplePool"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DataTableHoldsNamedAndIndexedValues()
        {
            // Slot 1 is never set, so it tests a gap between indexed entries.
            var t = new DataTableEx();
            t.Set("hp", 10);
            t.Set(0, new Vector3(1, 2, 3));
            t.Set(2, "two");

            Assert.Equal(10, t.Get<int>("hp"));
            Assert.Equal(new Vector3(1, 2, 3), t.Get<Vector3>(0));
            // Contains with a type checks the stored type as well as the slot.
            Assert.True(t.Contains(0, DataTableEx.DataType.Vector3));
            Assert.False(t.Contains(1));
            // Add refuses a name that already exists; "hp" stays 10.
            Assert.False(t.Add("hp", 11));
            // ToString lists named entries as "name = value", then a blank line, then indexed
            // slots as "[i] = value". The unset slot 1 is left out, and the Vector3 in slot 0
            // prints with an empty value.
            Assert.Equal("hp = 10\n\n[0] = \n[2] = two\n", t.ToString());
        }

        [Fact]
        public void DataTableReadsBackALong()
        {
            var t = new DataTableEx();
            // 5000000000 is above int.MaxValue (2147483647), so it only reads back intact if kept
            // as 64 bits.
            t.Set("id", 5000000000L);

            Assert.Equal(5000000000L, t.Get<long>("id"));
        }

        [Fact]
        public void DataTableRemovedSlotsStayApart()
        {
            // After both slots are removed and only slot 0 is set again, slot 1 must stay absent;
            // Get<int> on an absent slot returns 0.
            var t = new DataTableEx();
            t.Set(0, 1);
            t.Set(1, 2);
            Assert.True(t.Remove(0));
            Assert.True(t.Remove(1));

            t.Set(0, 5);

            Assert.Equal(5, t.Get<int>(0));
            Assert.False(t.Contains(1));
            Assert.Equal(0, t.Get<int>(1));
        }

        [Fact]
        public void GlobalBufferIsReusedAndCounted()
        {
            // Emptying the int pool first means the memory count below covers only this test's
            // list.
            GlobalBuffer<int>.ClearAll();
            GlobalBuffer<int> first;
            // Disposing at the end of the using gives the list back to the pool; the asserts below
            // show it comes back empty.
            using (var list = GlobalBuffer<int>.Get())
            {
                first = list;
                for (int i = 0; i < 300; ++i)
                    list.Add(i);
            }

            Assert.Empty(first);
            // Memory is counted from capacity, not count: the list is empty, but the capacity
            // grown by 300 adds remains, at 4 bytes per int.
            Assert.Equal(first.Capacity * 4, GlobalBuffer<int>.GetTotalMemoryUsed());
            Assert.Contains(typeof(int), GetTypes());
            // The next Get hands out the same instance that was given back.
            using (var again = GlobalBuffer<int>.Get())
                Assert.Same(first, again);
        }

        [Fact]
        public void GlobalBufferTakesAnEnumElementType()
        {
            using (var list = GlobalBuffer<DayOfWeek>.Get())
                list.Add(DayOfWeek.Monday);

            // The element size is 4 because DayOfWeek's underlying type is int.
            Assert.Equal(4, GlobalBuffer<DayOfWeek>.ElementSize);
        }

        /// <summary>
        /// Collects every element type GlobalBufferHelper reports; after the test above this
        /// includes int.
        /// </summary>
        static System.Collections.Generic.List<Type> GetTypes()
        {
            var types = new System.Collections.Generic.List<Type>();
            GlobalBufferHelper.GetAllTypes(types);
            return types;
        }
    }
}
