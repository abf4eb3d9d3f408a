/*
 * Reads fixed-layout binary records for way points, collectables and interactive objects. Defines
 * editor stubs for monsters and NPCs, and a reflection-based XML serializer for GameObject trees.
 * Each record class pulls a position, a rotation whose y component is kept as m_direction, a
 * 32-byte name and an id from a BinaryReader, and returns false when the name is empty. In edit
 * mode the stubs attach an ObjectSerializer and load a model through Config hooks; they also fetch
 * their names from another hook before the base class writes them. ObjectSerializer turns marked
 * GameObjects and their components into SecurityElement nodes tagged with DataType names and saves
 * them as XML, then rebuilds objects, components and field values from the same type and valueType
 * attributes.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BaseMono.Xml;
using System.Security;
using System.Globalization;
using SolriTra;
using Object = UnityEngine.Object;
using IxriNix.Base;

namespace SceneElement
{
    /// <summary>
    ///  路点(巡逻点)数据
    /// </summary>
    public class WayPointData
    {
        public string m_name = string.Empty;    // 名字
        public int m_id = -1;                   // id
        public Vector3 m_pos = Vector3.zero;    // 位置
        public float m_direction;               // 角度
        public string m_appendMsg = string.Empty;                // 临时注释字段

        /// <summary>
        /// Reads one record in a fixed field order, so the reads must stay in this sequence to
        /// match the stream layout; returns false when the name is empty, with the fields already
        /// read left on this instance.
        /// </summary>
        public bool FillData(BinaryReader r)
        {
            this.m_pos = Common.BinSerializer.Read_Vector3(r);
            // Only the y component of the stored quaternion is kept; it is not converted to an
            // angle here.
            Quaternion r1 = Common.BinSerializer.Read_Quaternion(r);
            //  计算点角度，即巡逻点临时注释字段 = m_direction,该字段主要导航点来用
            this.m_direction = r1.y;
            // The name occupies a fixed 32-byte slot read by BinSerializer.
            this.m_name = Common.BinSerializer.Read_StringFixSize(r, 32);
            this.m_id = Common.BinSerializer.Read_Int32(r);
            //List<int>一堆废物
            int i = Common.BinSerializer.Read_Int32(r);
            // Skips a trailing block sized by the count just read, seeking from the current
            // position: with a count of 3 the stream advances (3 + 1) * 4 = 16 bytes past the
            // count, so the next record starts at the right offset.
            r.BaseStream.Seek(r.BaseStream.Position + (i + 1) * 4, SeekOrigin.Begin);
            return !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// 采集物
    /// </summary>
    public class CollectionData
    {
        public string m_name = string.Empty;    // 名字
        public int m_id = -1;                   // id
        public Vector3 m_pos = Vector3.zero;    // 位置
        public float m_direction;               //朝向
        public string m_appendMsg = string.Empty;                // 临时注释字段

        /// <summary>
        /// Same layout as a way point record without the trailing block, so the reader stops right
        /// after the id.
        /// </summary>
        public bool FillData(BinaryReader r)
        {
            this.m_pos = Common.BinSerializer.Read_Vector3(r);
            Quaternion r1 = Common.BinSerializer.Read_Quaternion(r);
            this.m_direction = r1.y;
            this.m_name = Common.BinSerializer.Read_StringFixSize(r, 32);
            this.m_id = Common.BinSerializer.Read_Int32(r);
            return !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// 可交互对象
    /// </summary>
    public class UseableObjData
    {
        public string m_name = string.Empty;    // 名字
        public int m_id = -1;                   // id
        public Vector3 m_pos = Vector3.zero;    // 位置
        public float m_direction;               //朝向
        public string m_appendMsg = string.Empty;                // 临时注释字段

        /// <summary>
        /// Reads the same fields, in the same order, as CollectionData.FillData.
        /// </summary>
        public bool FillData(BinaryReader r)
        {
            this.m_pos = Common.BinSerializer.Read_Vector3(r);
            Quaternion r1 = Common.BinSerializer.Read_Quaternion(r);
            this.m_direction = r1.y;
            this.m_name = Common.BinSerializer.Read_StringFixSize(r, 32);
            this.m_id = Common.BinSerializer.Read_Int32(r);
            return !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// 怪物编辑数据
    /// </summary>
    [ExecuteInEditMode]
    public class MonsterStub : SceneObject
    {
        private Transform m_instance;

        /// <summary>
        /// Refreshes m_name from the name hook before delegating to SceneObject.Serialize, so the
        /// written name follows the current id; a null from the hook is stored as empty, and with
        /// no hook set the existing name is kept.
        /// </summary>
        override public void Serialize(BinaryWriter w)
        {
            //  先获取名字
            if (Config.GetObjectNameHook != null)
            {
                string monserName = Config.GetObjectNameHook(m_id, typeof(MonsterStub));
                m_name = monserName == null ? string.Empty : monserName;
            }
            base.Serialize(w);
        }

        /// <summary>
        /// With ExecuteInEditMode this also runs in the editor; only there does it make sure an
        /// ObjectSerializer is present, which SerializeGameObject requires before it writes an
        /// object, and then load the model.
        /// </summary>
        public void Start()
        {

            if (!Application.isPlaying)
            {
                //  防止覆盖
                if (this.gameObject.GetComponent<ObjectSerializer>() == null)
                {
                    this.gameObject.AddComponent<ObjectSerializer>();
                }
                LoadModel();
            }
        }

        /// <summary>
        ///  加载资源
        /// </summary>
        /// <returns></returns>
        public bool LoadModel()
        {
            string returnPath = string.Empty;
            if (Config.GetModelPathHook != null)
            {
                returnPath = Config.GetModelPathHook(m_id, typeof(MonsterStub));
            }
            // Returns false without loading when no path hook is set or it gives a null or empty
            // path; the && keeps LoadPrefab_Editor from being called in that case.
            return !string.IsNullOrEmpty(returnPath) && LoadPrefab_Editor(returnPath);
        }

        /// <summary>
        /// Only stores the given Transform in m_instance.
        /// </summary>
        public void BindInstance(Transform instance)
        {
            m_instance = instance;
        }

        /// <summary>
        ///  画图
        /// </summary>
        public void OnDrawGizmos()
        {
            // Draws nothing at play time or when m_debugDraw is off.
            if (!m_debugDraw || Application.isPlaying == true)
                return;

            var tmpObj = transform;
            // The green sphere of radius 0.5 marks the position only while the object has no child
            // transforms.
            if (tmpObj.childCount == 0)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(tmpObj.position, 0.5f);
            }
        }


    }



    /// <summary>
    /// NPC 编辑数据
    /// </summary>
    [ExecuteInEditMode]
    public class NpcStub : SceneObject
    {
        public string m_patrolPointName = string.Empty;
        public float m_patrolMoveSpeed = 2;
        public float m_moveAnimBaseSpeed = 3;

        private PelroTo.Entity m_instance = null;
        /// <summary>
        /// Callbacks assigned from outside; [NonSerialized] keeps them out of Unity serialization
        /// and out of ObjectSerializer, which skips fields whose IsNotSerialized is true.
        /// </summary>
        [NonSerialized, HideInInspector]
        public Action<NpcStub> OnUninitializeHook = null, OnInitilaizeHook = null, OnUpdateHook = null;
        public PelroTo.Entity instance { get { return m_instance; } set { m_instance = value; } }

        /// <summary>
        /// Runs the update hook each frame, also in edit mode, inside a MonoCallTypeGuard scope
        /// that is disposed when the hook returns; any exception is logged instead of escaping
        /// Update.
        /// </summary>
        public void Update()
        {
            try
            {
                if (null != OnUpdateHook)
                {
                    using (new MonoCallTypeGuard(MonoCallType.NpcUpdate))
                    {
                        OnUpdateHook(this);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Forwards to OnUninitializeHook when one is set, logging any exception it throws.
        /// </summary>
        override protected void OnUninitialize()
        {
            if (null != OnUninitializeHook)
            {
                try
                {
                    OnUninitializeHook(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Same pattern for the initialize hook; the method name matches the base member it
        /// overrides.
        /// </summary>
        override protected void OnInitilaize()
        {
            if (null != OnInitilaizeHook)
            {
                try
                {
                    OnInitilaizeHook(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Same as MonsterStub.Serialize, but the name hook is asked with the NpcStub type.
        /// </summary>
        override public void Serialize(BinaryWriter w)
        {
            //  先获取名字
            if (Config.GetObjectNameHook != null)
            {
                string npcName = Config.GetObjectNameHook(m_id, typeof(NpcStub));
                m_name = npcName == null ? string.Empty : npcName;
            }
            base.Serialize(w);
        }

        /// <summary>
        ///  加载资源
        /// </summary>
        /// <returns></returns>
        public bool LoadModel()
        {
            string returnPath = string.Empty;
            if (Config.GetModelPathHook != null)
            {
                returnPath = Config.GetModelPathHook(m_id, typeof(NpcStub));
            }
            // Resolves the prefab path with the NpcStub type as key; false when there is no hook,
            // the path is empty, or the load fails.
            return !string.IsNullOrEmpty(returnPath) && LoadPrefab_Editor(returnPath);
        }

        /// <summary>
        /// In edit mode only: adds an ObjectSerializer if missing, so the NPC is included when the
        /// scene tree is serialized, then loads the model.
        /// </summary>
        public void Start()
        {
            if (!Application.isPlaying)
            {
                //  防止覆盖
                if (this.gameObject.GetComponent<ObjectSerializer>() == null)
                {
                    this.gameObject.AddComponent<ObjectSerializer>();
                }

                LoadModel();
            }
        }

        /// <summary>
        ///  画图
        /// </summary>
        public void OnDrawGizmos()
        {
            // Same gizmo rule as MonsterStub.
            if (!m_debugDraw || Application.isPlaying == true)
                return;

            var tmpObj = transform;
            if (tmpObj.childCount == 0)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(tmpObj.position, 0.5f);
            }
        }

    }
    /// <summary>
    /// 序列化类
    /// </summary>
    [ExecuteInEditMode]
    public class ObjectSerializer : MonoBehaviour
    {
        #region SerializeTree Public methods.
        /// <summary>
        /// 序列化给定对象以及其子结点
        /// </summary>
        /// <param name="aRoot">被序列化对象</param>
        /// <param name="aPath">序列化文件路径</param>
        public static void SerializeTree(GameObject aRoot, string aPath)
        {
            // Both checks log an error and return without writing a file.
            if (null == aRoot)
            {
                LogFile.Instance.LogError("Serializer GameObject is Null!");
                return;
            }
            if (null == aPath || aPath.Length == 0)
            {
                LogFile.Instance.LogError("Serializer save path is error!");
                return;
            }

            // The whole element tree is built in memory first; if aRoot itself has no
            // ObjectSerializer, SerializeGameObject returns null and that null is what SaveXml
            // receives.
            SecurityElement seRoot = SerializeGameObject(aRoot);
            MonoXmlUtils.SaveXml(aPath, seRoot);
        }
        #endregion

        #region DeserializeTree Public methods

        /// <summary>
        /// 反串行化给定场景
        /// </summary>
        /// <param name="aPath">场景文件路径</param>
        /// <returns>反串行化生成的场景根结点</returns>
        public static GameObject DeserializeTree(string aPath)
        {
            // A null or empty path gives null without logging; load and rebuild errors are caught
            // below, logged with the path, and also give null.
            if (string.IsNullOrEmpty(aPath))
            {
                return null;
            }
            try
            {
                SecurityParser sp = MonoXmlUtils.LoadXml(aPath);
                if (null == sp || null == sp.ToXml())
                {
                    return null;
                }
                // The document root is rebuilt with no parent, so it becomes a top-level scene
                // object.
                return DeserializeGameObject(sp.ToXml(), null); ;
            }
            catch (Exception e)
            {
                LogFile.Instance.LogError("Deserialize file: " + aPath + " failed!" + e.ToString());
            }

            return null;
        }

        #endregion

        /// <summary>
        /// 序列化给定的GameObject
        /// </summary>
        /// <param name="aObj">被序列化的GameObject</param>
        /// <returns>SecurityElement 序列化结果</returns>
        private static SecurityElement SerializeGameObject(GameObject aObj)
        {
            // Only objects carrying an ObjectSerializer are written; an unmarked object is skipped
            // together with all its descendants, because children are visited only from a marked
            // parent.
            if (null == aObj.GetComponent<ObjectSerializer>())
            {
                return null;
            }
            SecurityElement se = new SecurityElement(DataType.Object.ToString());
            se.SetAttribute("type", DataType.Object.ToString());
            se.SetAttribute("name", aObj.name);

            // Components are written in the order GetComponents returns them, ahead of the child
            // objects added below, and are read back in that order.
            Component[] components = aObj.GetComponents<Component>();

            //处理objectDeserializer
            foreach (Component com in components)
            {
                SecurityElement child = null;
                // Type tests rely on 'as' plus Unity's object-to-bool conversion; the
                // ObjectSerializer itself is not stored because the reader re-adds it in edit
                // mode.
                if (com as ObjectSerializer)
                {
                    child = null; //objectDeserializer 不需要序列化
                }
                else if (com as Transform)
                {
                    child = SerializeTransform(com as Transform);
                }
                else if (com as BoxCollider)
                {
                    child = SerializeBoxCollider(com as BoxCollider);
                }
                else
                {
                    // Any other component takes the reflection path with an empty field name,
                    // which makes it a Component node tagged component.
                    child = Serialize(com, "");
                }
                if (null != child)
                {
                    se.AddChild(child);
                }
            }
            // Child objects are recursed in hierarchy order and nested inside this element.
            for (int i = 0; i < aObj.transform.childCount; i++)
            {
                SecurityElement childObj = SerializeGameObject(aObj.transform.GetChild(i).gameObject);
                if (null != childObj)
                {
                    se.AddChild(childObj);
                }
            }
            return se;
        }

        /// <summary>
        /// 串行化给定Object
        /// </summary>
        /// <param name="aObj">Object对象</param>
        /// <param name="aFieldName">Object对象所对应的字段名</param>
        /// <returns>SecurityElement</returns>
        private static SecurityElement Serialize(object aObj, string aFieldName)
        {
            // Null values yield no node, so null fields, list items or dictionary entries are
            // simply absent from the output.
            if (null == aObj)
            {
                return null;
            }
            Type objType = aObj.GetType();
            // Interface lookup by simple name; arrays, lists, dictionaries and other ICollection
            // types take the collection path.
            Type collection = objType.GetInterface("ICollection");

            //为不支持的类型创建接口
            SecurityElement se = new SecurityElement(aFieldName.Length == 0 ? "component" : aFieldName);
            se.SetAttribute("type", "unknown");
            se.SetAttribute("valueType", objType.FullName);
            if (null != collection)
            {
                //处理集合
                SerializeCollection(aObj, aFieldName, se);
            }
            else
            {
                //非集合
                SerializeNonCollection(aObj, aFieldName, se);
            }
            return se;
        }

        /// <summary>
        /// 序列化非集合
        /// </summary>
        /// <param name="aObj">被序列化Obj</param>
        /// <param name="aFieldName">Obj的字段名(If 为component 则为空字符串)</param>
        /// <param name="aCurNode">当前结点</param>
        private static void SerializeNonCollection(object aObj, string aFieldName, SecurityElement aCurNode)
        {
            Type objType = aObj.GetType();
            //序列化值类型
            if (objType.IsPrimitive)
            {
                aCurNode.SetAttribute("type", ObjectSerializer.DataType.Atom.ToString());
                aCurNode.SetAttribute("value", Convert.ToString(aObj, CultureInfo.InvariantCulture));
                return;
            }

            // Enums record the assembly-qualified type and the member name, which Deserialize
            // parses back case-insensitively.
            if (objType.IsEnum)
            {
                aCurNode.SetAttribute("type", ObjectSerializer.DataType.Enum.ToString());
                aCurNode.SetAttribute("valueType", objType.AssemblyQualifiedName);
                aCurNode.SetAttribute("value", Convert.ToString(aObj));
                return;
            }
            // Decimal text comes from Convert.ToString with the current culture.
            if (objType == typeof(decimal))
            {

                aCurNode.SetAttribute("type", ObjectSerializer.DataType.Decimal.ToString());
                aCurNode.SetAttribute("value", Convert.ToString(aObj));
                return;
            }
            // string is not a primitive, so without this branch it would fall through to field
            // reflection.
            if (objType == typeof(string))
            {
                aCurNode.SetAttribute("type", ObjectSerializer.DataType.String.ToString());
                aCurNode.SetAttribute("value", Convert.ToString(aObj));
                return;
            }
            //添加支持对DateTime的序列化
            if (objType == typeof(DateTime))
            {
                // Written in the current culture's default format and read back with
                // DateTime.Parse, which also uses the current culture.
                aCurNode.SetAttribute("type", ObjectSerializer.DataType.DateTime.ToString());
                DateTime d = (DateTime)aObj;
                aCurNode.SetAttribute("value", d.ToString());
                return;
            }
            // Anything else is a composite: a Component node when it is a top-level component,
            // NonAton when it is a field value; valueType becomes assembly-qualified so
            // Type.GetType can find types outside mscorlib.
            aCurNode.SetAttribute("type", aFieldName.Length == 0 ? ObjectSerializer.DataType.Component.ToString() : ObjectSerializer.DataType.NonAton.ToString());
            aCurNode.SetAttribute("valueType", objType.AssemblyQualifiedName);
            // Only public instance fields are written, each one recursively; properties are not.
            FieldInfo[] objFields = objType.GetFields(BindingFlags.GetField | BindingFlags.SetField | BindingFlags.Public | BindingFlags.Instance);
            for (int i = 0; i < objFields.Length; i++)
            {
                // Fields marked [NonSerialized] are skipped.
                if (true == objFields[i].IsNotSerialized) continue;

                SecurityElement childField = Serialize(objFields[i].GetValue(aObj), objFields[i].Name);
                if (null != childField)
                {
                    aCurNode.AddChild(childField);
                }
            }
        }

        /// <summary>
        /// 序列化集合类型
        /// </summary>
        /// <param name="aObj">被序列化Collection</param>
        /// <param name="aFieldName">Collection的字段名</param>
        /// <param name="aCurNode">当前结点</param>
        private static void SerializeCollection(object aObj, string aFieldName, SecurityElement aCurNode)
        {
            Type objType = aObj.GetType();
            Type listType = objType.GetInterface("IList");
            Type dictType = objType.GetInterface("IDictionary");
            //如果是字典
            if (null != dictType)
            {
                // Dictionaries become a flat run of key and value children in enumeration order,
                // so {1: "a"} gives a key node then a value node; DeserializeDictionary depends on
                // this alternation.
                aCurNode.SetAttribute("type", DataType.Dictionary.ToString());
                Type enumerableType = dictType.GetInterface("IEnumerable");
                IEnumerable sourceDictionary = aObj as IEnumerable;
                int pairsCount = 0;
                foreach (var pair in sourceDictionary)
                {
                    Type pairType = pair.GetType();
                    // Key and Value are read by reflection, so any pair type exposing those
                    // properties works, such as KeyValuePair or DictionaryEntry.
                    PropertyInfo keyProperty = pairType.GetProperty("Key");
                    PropertyInfo valueProperty = pairType.GetProperty("Value");
                    object key = keyProperty.GetValue(pair, null);
                    object value = valueProperty.GetValue(pair, null);
                    SecurityElement keyNode = Serialize(key, "key");
                    SecurityElement valueNode = Serialize(value, "value");

                    // A pair is kept only when both key and value produced a node, which keeps the
                    // key/value alternation intact; a pair with a null value is dropped entirely.
                    if (null != keyNode && null != valueNode)
                    {
                        aCurNode.AddChild(keyNode);
                        aCurNode.AddChild(valueNode);
                        ++pairsCount;
                    }
                }
            }
            else//foreach Array, IList and other IEnumerable.
            {
                Type enumerableType = objType.GetInterface("IEnumerable");
                IEnumerable sourceObj = aObj as IEnumerable;
                int itemCount = 0;
                //  遍历串行化各个item.
                foreach (var item in sourceObj)
                {
                    // Each element becomes an item node; null elements are dropped, so itemCount
                    // counts only the items written.
                    SecurityElement childNode = Serialize(item, "item");
                    if (null != childNode)
                    {
                        aCurNode.AddChild(childNode);
                        ++itemCount;
                    }
                }

                //If ilist 
                if (null != listType)
                {
                    // Single-dimension arrays have System.Array as base type and are tagged Array,
                    // while other IList types such as List<T> are tagged List; count holds the
                    // number of items written, which DeserializeArray uses as the array length.
                    aCurNode.SetAttribute("type", objType.BaseType != typeof(Array) ? DataType.List.ToString() : DataType.Array.ToString());
                    aCurNode.SetAttribute("count", itemCount.ToString());
                    aCurNode.SetAttribute("valueType", objType.AssemblyQualifiedName);
                }

                //Include LinkList.
                if (objType.FullName.Contains("LinkedList"))
                {
                    // LinkedList<T> is not an IList, so it is recognised by its type name and gets
                    // its own tag; any other collection keeps the unknown type set by Serialize.
                    aCurNode.SetAttribute("valueType", objType.AssemblyQualifiedName);
                    aCurNode.SetAttribute("type", DataType.LinkedList.ToString());
                }
            }
        }

        /// <summary>
        /// 序列化Transform
        /// </summary>
        /// <param name="aTrans">Transform对</param>
        /// <returns>SecurityElement</returns>
        private static SecurityElement SerializeTransform(Transform aTrans)
        {
            // Stored as a component node with seven culture-invariant numbers: world position
            // x,y,z then world rotation x,y,z,w, so an untransformed object gives 0,0,0,0,0,0,1.
            // Scale is not written.
            SecurityElement se = new SecurityElement("component");
            se.SetAttribute("type", ObjectSerializer.DataType.Transform.ToString());
            se.SetAttribute("valueType", typeof(Transform).FullName);
            string value = aTrans.position.x.ToString(CultureInfo.InvariantCulture) + "," +
                aTrans.position.y.ToString(CultureInfo.InvariantCulture) + "," +
                aTrans.position.z.ToString(CultureInfo.InvariantCulture) + "," +
                aTrans.rotation.x.ToString(CultureInfo.InvariantCulture) + "," +
                aTrans.rotation.y.ToString(CultureInfo.InvariantCulture) + "," +
                aTrans.rotation.z.ToString(CultureInfo.InvariantCulture) + "," +
                aTrans.rotation.w.ToString(CultureInfo.InvariantCulture);
            se.SetAttribute("value", value);
            return se;
        }

        /// <summary>
        /// 序列化boxCollider类
        /// </summary>
        /// <param name="aCollider">boxCollider对象</param>
        /// <returns>SecurityElement</returns>
        private static SecurityElement SerializeBoxCollider(BoxCollider aCollider)
        {
            //序列化isTrigger
            SecurityElement se = new SecurityElement("component");
            // Seven comma-separated values: isTrigger as True or False, then center x,y,z and size
            // x,y,z, e.g. False,0,0,0,1,1,1.
            se.SetAttribute("type", ObjectSerializer.DataType.BoxCollider.ToString());
            se.SetAttribute("valueType", aCollider.GetType().FullName);
            string value = aCollider.isTrigger.ToString() + ",";
            value = value + aCollider.center.x.ToString(CultureInfo.InvariantCulture) + ",";
            value = value + aCollider.center.y.ToString(CultureInfo.InvariantCulture) + ",";
            value = value + aCollider.center.z.ToString(CultureInfo.InvariantCulture) + ",";
            value = value + aCollider.size.x.ToString(CultureInfo.InvariantCulture) + ",";
            value = value + aCollider.size.y.ToString(CultureInfo.InvariantCulture) + ",";
            value = value + aCollider.size.z.ToString(CultureInfo.InvariantCulture);
            se.SetAttribute("value", value);
            return se;
        }

        /// <summary>
        /// 反串行化场景对象
        /// </summary>
        /// <param name="se">场景文件中的GameObject对应的SecurityElement</param>
        /// <param name="aCurObject">当前GameObject(parent GameObject)</param>
        /// <returns>反串行化的GameObject</returns>
        private static GameObject DeserializeGameObject(SecurityElement se, GameObject aCurObject)
        {
            if (null == se)
            {
                return null;
            }
            // The type attribute is parsed case-insensitively into DataType; a name not in the
            // enum makes Enum.Parse throw, which DeserializeTree catches and logs.
            DataType dt = (DataType)Enum.Parse(typeof(DataType), se.Attribute("type"), true);
            switch (dt)
            {
                // Transform and BoxCollider nodes create nothing; they apply to the owning
                // GameObject passed in as aCurObject.
                case DataType.Transform:
                    DeserializeTransform(se, aCurObject);
                    break;
                case DataType.BoxCollider:
                    DeserializeBoxCollider(se, aCurObject);
                    break;
                case DataType.Component:
                    // valueType is the assembly-qualified name written by SerializeNonCollection,
                    // so the component type resolves across assemblies.
                    Type componentType = Type.GetType(se.Attribute("valueType"));
                    Component component = aCurObject.AddComponent(componentType);
                    
                    if (null == component)
                    {
                        LogFile.Instance.LogError("AddComponent {0} failed!", componentType);
                    }

                    if (null != se.Children)
                    {
                        for (int i = 0; i < se.Children.Count; i++)
                        {
                            SecurityElement childElement = se.Children[i] as SecurityElement;
                            if (null == childElement)
                            {
                                continue;
                            }

                            // Each child is rebuilt by Deserialize and assigned to the public
                            // field named by its tag; tags with no matching field are ignored.
                            object value = Deserialize(childElement);
                            FieldInfo info = component.GetType().GetField(childElement.Tag);
                            if (null != info)
                            {
                                info.SetValue(component, value, BindingFlags.Default, null, CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    break;
                case ObjectSerializer.DataType.Object:
                    // The object is created and parented before its children are read, so their
                    // Transform and component nodes apply to it and child objects nest under it.
                    GameObject curObject = new GameObject();
                    curObject.name = se.Attribute("name");
                    curObject.transform.parent = aCurObject == null ? null : aCurObject.transform;
                    // In edit mode the ObjectSerializer marker is re-added so the rebuilt tree can
                    // be serialized again; at play time it is left off.
                    if (!Application.isPlaying)
                    {
                        curObject.AddComponent<ObjectSerializer>();
                    }

                    if (null != se.Children)
                    {
                        for (int i = 0; i < se.Children.Count; i++)
                        {
                            SecurityElement childElement = se.Children[i] as SecurityElement;
                            if (null == childElement)
                            {
                                continue;
                            }
                            DeserializeGameObject(childElement, curObject);
                        }
                    }
                    // Only Object nodes return the created GameObject; the component-level cases
                    // return null, which the loop above ignores.
                    return curObject;
                default:
                    break;
            }
            return null;
        }



        /// <summary>
        /// 字符串转 float (对浮点型)
        /// </summary>
        /// <param name="str">要转化的字符串</param> 
        /// <returns></returns>
        private static float ToSingle_Unsafe(string str)
        {
            // Parses character by character: digits before the point build the integer part, each
            // digit after it adds digit * 0.1, 0.01 and so on, a minus flips the sign at the end,
            // and E or e scales by ten to the power of the rest. For -1.25: 1, plus 0.2, plus 0.05
            // gives 1.25, negated to -1.25; 1.5E-05 gives 1.5 * 10^-5.
            float result = 0;
            float footPoint = 0;
            bool negative = false;
            for (int i = 0; i < str.Length; ++i)
            {
                char ch = str[i];
                if (ch == 'E' || ch == 'e')
                {
                    result = (float)(result * Math.Pow(10, int.Parse(str.Substring(i + 1), CultureInfo.InvariantCulture)));
                    break;
                }
                if (ch == '-')
                {
                    negative = true;
                    continue;
                }
                // Each character becomes a digit by subtracting the code of '0'; the value is used
                // only in the digit branch below.
                float add = str[i] - 48;
                if (ch == '.')
                {
                    footPoint = 0.1f;
                }
                else
                {
                    //小数
                    if (footPoint != 0)
                    {
                        result += add * footPoint;
                        footPoint *= 0.1f;
                    }
                    else
                    {
                        result = result * 10 + add;
                    }
                }
            }
            if (negative)
            {
                result *= -1.0f;
            }
            return result;
        }

        /// <summary>
        /// Shared separator array used by DeserializeTransform.
        /// </summary>
        private static char[] m_splitChar = new char[] { ',' };
        /// <summary>
        /// 反序列化Transform 
        /// </summary>
        /// <param name="se">GameObject的子结点即Transform的值</param>
        /// <param name="aCurObject">Transform属性所对应的GameObject</param>
        private static void DeserializeTransform(SecurityElement se, GameObject aCurObject)
        {
            // Values are applied only when exactly seven parts are present; otherwise the
            // transform is left unchanged.
            string[] allValue = se.Attribute("value").Split(m_splitChar);
            if (7 == allValue.Length)
            {
                // Sets world position and rotation, matching what SerializeTransform wrote.
                aCurObject.transform.position = new Vector3(ToSingle_Unsafe(allValue[0]), ToSingle_Unsafe(allValue[1]), ToSingle_Unsafe(allValue[2]));
                aCurObject.transform.rotation = new Quaternion(ToSingle_Unsafe(allValue[3]), ToSingle_Unsafe(allValue[4]), ToSingle_Unsafe(allValue[5]), ToSingle_Unsafe(allValue[6]));
            }
        }

        /// <summary>
        /// 反序列化boxCollider
        /// </summary>
        /// <param name="se">GameObject的子结点即boxCollider的值</param>
        /// <param name="aCurObject">boxCollider属性所对应的GameObject</param>
        private static void DeserializeBoxCollider(SecurityElement se, GameObject aCurObject)
        {
            // Reuses an existing BoxCollider or adds one, so this node never adds a second
            // collider.
            BoxCollider boxCollider = aCurObject.GetComponent<BoxCollider>();
            if (null == boxCollider)
            {
                boxCollider = aCurObject.AddComponent<BoxCollider>();
            }
            string[] allValue = se.Attribute("value").Split(new char[] { ',' });
            // Same seven-part check as for transforms; the first part is parsed as a bool from
            // True or False.
            if (7 == allValue.Length)
            {
                boxCollider.isTrigger = Convert.ToBoolean(Convert.ToBoolean(allValue[0]));
                boxCollider.center = new Vector3(ToSingle_Unsafe(allValue[1]), ToSingle_Unsafe(allValue[2]), ToSingle_Unsafe(allValue[3]));
                boxCollider.size = new Vector3(ToSingle_Unsafe(allValue[4]), ToSingle_Unsafe(allValue[5]), ToSingle_Unsafe(allValue[6]));
            }
        }

        /// <summary>
        /// 反串行化Value类型
        /// </summary>
        /// <param name="se">被反串行化字符串</param>
        /// <returns>反串行化后的对象</returns>
        private static object Deserialize(SecurityElement se)
        {
            // Dispatches on the type attribute: simple values come straight from the value
            // attribute, while composites and collections recurse into their children.
            DataType dt = (DataType)Enum.Parse(typeof(DataType), se.Attribute("type"), true);
            switch (dt)
            {
                case ObjectSerializer.DataType.Atom:
                    // ChangeType converts the invariant-culture text to the type named in
                    // valueType, so value 1.5 with System.Single gives 1.5f.
                    return Convert.ChangeType(se.Attribute("value"), Type.GetType(se.Attribute("valueType")), CultureInfo.InvariantCulture);  
                case ObjectSerializer.DataType.Enum:
                    return Enum.Parse(Type.GetType(se.Attribute("valueType")), se.Attribute("value"), true);
                case ObjectSerializer.DataType.Decimal:
                    return Convert.ChangeType(se.Attribute("value"), Type.GetType(se.Attribute("valueType")), CultureInfo.InvariantCulture);
                case ObjectSerializer.DataType.String:
                    return se.Attribute("value");
                case ObjectSerializer.DataType.DateTime:
                    return DateTime.Parse(se.Attribute("value"));
                case ObjectSerializer.DataType.NonAton:
                    // A composite must be a struct or have a public parameterless constructor; the
                    // new instance is filled field by field from child tags, with unknown tags
                    // skipped.
                    object objNoneAton = Activator.CreateInstance(Type.GetType(se.Attribute("valueType")));
                    for (int i = 0; (null != se.Children && i < se.Children.Count); i++)
                    {
                        SecurityElement childElement = se.Children[i] as SecurityElement;
                        if (null == childElement)
                        {
                            continue;
                        }
                        object value = Deserialize(childElement);
                        FieldInfo info = objNoneAton.GetType().GetField(childElement.Tag);
                        if (null != info)
                        {
                            info.SetValue(objNoneAton, value, BindingFlags.Default, null, CultureInfo.InvariantCulture);
                        }
                    }
                    return objNoneAton;
                case ObjectSerializer.DataType.Array:
                    return DeserializeArray(se);
                case ObjectSerializer.DataType.List:
                    return DeserializeList(se);
                case ObjectSerializer.DataType.LinkedList:
                    return DeserializeLinkList(se);
                case ObjectSerializer.DataType.Dictionary:
                    return DeserializeDictionary(se);
                default:
                    break;
            }
            return null;
        }

        private static object DeserializeArray(SecurityElement se)
        {
            string typeValue = se.Attribute("valueType");
            // The element type is the name with its first "[]" removed; for example "System.Int32[]" gives
            // "System.Int32".
            typeValue = typeValue.Remove(typeValue.IndexOf('['), 2);
            string typeCount = se.Attribute("count");
            // Length comes from the count attribute and elements are stored in child order; since
            // null items were never written, {a, null, b} comes back as the two-element array [a,
            // b].
            Array arrayResult = Array.CreateInstance(Type.GetType(typeValue), Convert.ToInt32(typeCount));
            int arrayIndex = 0;
            if (null != se.Children)
            {
                for (int i = 0; i < se.Children.Count; i++)
                {
                    SecurityElement childElement = se.Children[i] as SecurityElement;
                    if (null == childElement)
                    {
                        continue;
                    }
                    object value = Deserialize(childElement);
                    arrayResult.SetValue(value, arrayIndex);
                    ++arrayIndex;
                }
            }
            return arrayResult;
        }

        private static object DeserializeList(SecurityElement se)
        {
            // Creates the list type from valueType and appends each child through its public Add
            // method, in document order.
            object o = Activator.CreateInstance(Type.GetType(se.Attribute("valueType")));
            var addMethod = o.GetType().GetMethod("Add");
            if (null != se.Children)
            {
                for (int i = 0; i < se.Children.Count; i++)
                {
                    SecurityElement childElement = se.Children[i] as SecurityElement;
                    if (null == childElement)
                    {
                        continue;
                    }
                    object value = Deserialize(childElement);
                    addMethod.Invoke(o, BindingFlags.Default, null, new object[] { value }, CultureInfo.InvariantCulture);
                }
            }
            return o;
        }

        private static object DeserializeLinkList(SecurityElement se)
        {
            string valueType = se.Attribute("valueType");
            object o = Activator.CreateInstance(Type.GetType(se.Attribute("valueType")));
            if (null != se.Children)
            {
                for (int i = 0; i < se.Children.Count; ++i)
                {
                    SecurityElement childElement = se.Children[i] as SecurityElement;
                    if (null == childElement)
                    {
                        continue;
                    }
                    object value = Deserialize(childElement);
                    // For every item the first public method named AddLast returned by reflection
                    // is looked up again and invoked with the deserialized value.
                    var addLast = Array.Find(o.GetType().GetMethods(),
                        delegate(MethodInfo mi)
                        {
                            return mi.Name == "AddLast";
                        });
                    addLast.Invoke(o, BindingFlags.Default, null, new object[] { value }, CultureInfo.InvariantCulture);
                    
                }
            }
            return o;
        }

        private static object DeserializeDictionary(SecurityElement se)
        {
            // Rebuilds the dictionary from the key/value run: a key node is held until the next
            // non-key node, which is then added with it, so children key 1, value a, key 2, value
            // b give {1: a, 2: b}.
            object o = Activator.CreateInstance(Type.GetType(se.Attribute("valueType")));
            object keyInstance = null;
            object valueInstance = null;

            var addMethod = o.GetType().GetMethod("Add");
            if (null != se.Children)
            {
                for (int i = 0; i < se.Children.Count; i++)
                {
                    SecurityElement childElement = se.Children[i] as SecurityElement;
                    if (null == childElement)
                    {
                        continue;
                    }
                    if (childElement.Tag == "key")
                    {
                        keyInstance = Deserialize(childElement);
                    }
                    else 
                    {
                        valueInstance = Deserialize(childElement);
                        // The pair uses the most recent key node and goes through the dictionary's
                        // own Add method.
                        addMethod.Invoke(o, BindingFlags.Default, null, new object[] { keyInstance, valueInstance }, CultureInfo.InvariantCulture);
                    }
                }
            }
            return o;
        }

        /// <summary>
        /// 节点类型
        /// </summary>
        private enum DataType
        {
            /// <summary>
            /// Member names, not numeric values, are what the serializer writes into the type
            /// attribute and parses back, so renaming a member changes the file format while
            /// reordering members does not.
            /// </summary>
            Object,         //对象
            Component,      //组件
            Transform,      //Transform
            BoxCollider,    //boxCollider
            Atom,           //基础类型值(非字符串)
            Enum,           //枚举
            String,         //字符串类型
            DateTime,       //时间类型
            Decimal,        //宽浮点
            NonAton,        //非原子值(包含字段)
            Array,          //数组
            List,           //索引列表
            Dictionary,     //字典
            LinkedList,
        }
    }
}
