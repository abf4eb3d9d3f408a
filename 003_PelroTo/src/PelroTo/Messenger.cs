/*
 * Describes the script-triggered messages the game knows, turns their text arguments into typed
 * values, and sends them through a pooled message daemon. MessageDef keeps a static
 * name-to-definition table that its static constructor fills once. Message.Parse looks a name up
 * there to get its format string, then ParseParams splits the argument text and converts each
 * piece with ParseType and ParseValue into a Params list. SendParams writes such a list into a
 * message's binary writer in order, and Messenger hands out Message instances from its pool
 * through PostMessage or Call.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.BitMsger;
using IxriNix.Base;

namespace PelroTo
{
	/// <summary>
	/// The format string is a separator-delimited list of type letters (s, f, i, u, b), optionally
	/// ending in "...", which ParseParams uses to type each argument. An empty format means every
	/// argument is typed automatically.
	/// </summary>
	public class MessageDef
	{
		public MessageId id;
        public string name = string.Empty;
		public string format = string.Empty;
		public string description = string.Empty;

		public MessageDef () { }

		public MessageDef( MessageId _id, string _format, string _desc)
		{
			id = _id;
			// The enum name becomes the lookup key, so scripts refer to a message by exactly this
			// text.
			name = _id.ToString();
			format = _format;
			description = _desc;
		}

		/// <summary>
		/// Keyed by the enum name using the default string comparer, so lookups are case-sensitive.
		/// </summary>
		private static Dictionary<string, MessageDef> msgDefines = new Dictionary<string, MessageDef>();

		/// <summary>
		/// Returns null when the name was never registered.
		/// </summary>
		public static MessageDef GetDef(string id)
		{
			MessageDef def = null;
			msgDefines.TryGetValue(id, out def);
			return def;
		}

		public static MessageDef GetDef(MessageId id)
		{
			MessageDef def = null;
			msgDefines.TryGetValue(id.ToString(), out def);
			return def;
		}

		private static bool IsDefined(string id)
		{
			MessageDef def = null;
			return msgDefines.TryGetValue(id, out def);
		}

		/// <summary>
		/// The first registration of a name wins; a duplicate returns false and leaves the existing
		/// entry in place.
		/// </summary>
		private static bool AddDef( MessageDef def)
		{
			if ( IsDefined(def.name) )
				return false;
			msgDefines.Add(def.name, def);
			return true;
		}

		// DO NOT modify the ids define, it will break other ed file and parse rules
		static MessageDef()
		{
			// An empty format sends any arguments for these messages through automatic type
			// detection.
			AddDef( new MessageDef( MessageId.UnDefine, "", "invalid trigger message id"));

			// "s,..." makes the first argument a string and types each remaining argument
			// automatically with ParseType.
			AddDef( new MessageDef( MessageId.LaunchScript, "s,...", "Run a script from file"));
			AddDef( new MessageDef( MessageId.DeleteObject, "i", ""));
			AddDef( new MessageDef( MessageId.RefleshObject, "", "Reflesh object's state"));

			AddDef( new MessageDef( MessageId.EnterScene, "", "Notify enter scene"));
			AddDef( new MessageDef( MessageId.ExitScene, "", "Notify exit scene"));

			// Spaces are separators too, and the empty pieces they create are removed, so "s, s,
			// i" reads as three entries.
			AddDef( new MessageDef( MessageId.Teleport, "s, s, i", "Teleport a person to a destination position"));

			AddDef( new MessageDef( MessageId.PickNPC, "i", "NPC picked"));
            AddDef(new MessageDef(MessageId.PickPlayer, "i", "Player picked"));

			AddDef( new MessageDef( MessageId.MissionStatusChanged, "", "Notify mission status changed"));

			AddDef( new MessageDef( MessageId.PlayAnimation, "s,s", "Play animation on GameObject with path and name"));

			AddDef( new MessageDef( MessageId.RequestRevive, "s", "Send RequestRevive to server"));

            AddDef( new MessageDef( MessageId.ShowObject, "s", "ShowObject"));
            AddDef( new MessageDef( MessageId.HideObject, "s", "HideObject"));

			AddDef( new MessageDef( MessageId.Jump, "f,f,f,f", "Jump to a position,x,z,high,time"));

            AddDef(new MessageDef( MessageId.FBprogress, "i" , "progressID"));

			// The first three arguments must be floats. Any further ones, such as the three smooth
			// times, are typed automatically, so an argument written as "2" arrives as an Integer,
			// not a Float.
			AddDef( new MessageDef( MessageId.CameraAdjust, "f,f,f,...", "pitch, yaw, dis, pitchSmoothTime, yawSmoothTime, disSmoothTime"));
			AddDef( new MessageDef( MessageId.CameraDistance, "f,f", "distance, smoothTime"));
			AddDef( new MessageDef( MessageId.CameraYaw, "f,f", "yaw, smoothTime"));
			AddDef( new MessageDef( MessageId.CameraPitch, "f,f", "pitch, smoothTime"));

            AddDef( new MessageDef( MessageId.Guide, "i" , "GuideId"));
            AddDef(new MessageDef( MessageId.GuidePosition, "i,i" , "Guide tmp Position, param: index, type"));

			AddDef( new MessageDef( MessageId.PreloadCutscene, "s" , "Preload cutscene, param:cutscene name"));

			AddDef( new MessageDef( MessageId.Planeprogress, "i,i" , "Plane progress, param:planeID,progressID"));

            AddDef( new MessageDef(MessageId.WorldKingLooker, "i", "Look ID, param:lookerId"));
            
            AddDef(new MessageDef(MessageId.SceneCameraChange, "s", "Camera change"));
		}
	}

    /// <summary>
    /// A BitMsg whose integer id is read and written as a MessageId through msgId.
    /// </summary>
    public class Message : BitMsg
	{
        /// <summary>
        /// An ordered list of type-tag/value pairs; the index is the argument position taken from
        /// the script text.
        /// </summary>
        public class Params : List<KeyValuePair<DataType, object>>
        {
            /// <summary>
            /// An index past the end returns false instead of throwing.
            /// </summary>
            public bool CheckType( DataType type, int index)
            {
                if (Count > index)
                    return this[index].Key == type;
                return false;
            }

            /// <summary>
            /// Succeeds only when the stored tag matches exactly, so an Integer entry is not
            /// returned through the uint overload. On a mismatch the out value is 0 or an empty
            /// string.
            /// </summary>
            public bool TryGet( out uint value, int index)
            {
                if (CheckType(DataType.UnsignedInteger, index))
                {
                    // The unboxing cast needs the boxed value to be a uint. ParseValue boxes the
                    // matching CLR type for each tag, so entries built by ParseParams agree with
                    // their tags.
                    value = (uint)this[index].Value;
                    return true;
                }
                value = 0;
                return false;
            }

            public bool TryGet( out string value, int index)
            {
                if (CheckType(DataType.String, index))
                {
                    value = this[index].Value as string;
                    return true;
                }
                value = string.Empty;
                return false;
            }

            public bool TryGet(out int value, int index)
            {
                if (CheckType(DataType.Integer, index))
                {
                    value = (int)this[index].Value;
                    return true;
                }
                value = 0;
                return false;
            }

            public bool TryGet(out bool value, int index)
            {
                if (CheckType(DataType.Bool, index))
                {
                    value = (bool)this[index].Value;
                    return true;
                }
                value = false;
                return false;
            }

            public bool TryGet(out float value, int index)
            {
                if (CheckType(DataType.Float, index))
                {
                    value = (float)this[index].Value;
                    return true;
                }
                value = 0;
                return false;
            }
        }

        public MessageId msgId
        {
            get
            {
                return (MessageId)this.id;
            }
            set
            {
                this.id = (int)value;
            }
        }
        /// <summary>
        /// Comma, semicolon and space all split arguments. Back-to-back separators yield empty
        /// pieces, which every caller removes.
        /// </summary>
        private static char[] ParamSep = new char[] { ',', ';', ' ' };
        public enum DataType
        {
            Unknown = 0,
            Bool = 1,
            UnsignedInteger = 2,
            Integer = 3,
            Float = 4,
            String = 5,
        }
        /// <summary>
        /// An unknown name returns UnDefine and an empty format.
        /// </summary>
        public static MessageId FromMsgName(string name, out string format)
        {
            format = string.Empty;
            var mDef = MessageDef.GetDef(name);
            if (mDef != null)
            {
                format = mDef.format;
                return mDef.id;
            }
            return MessageId.UnDefine;
        }

		/// <summary>
		/// Resetting the writer first discards any earlier payload. Values are written in list
		/// order with no type tags, so the reader must know the layout from the message's format.
		/// </summary>
		public static void SendParams( Message msg, Params o)
		{
            msg.ResetWriter();
            BinaryWriter bw = msg.writer;
            for (int i = 0; i < o.Count; i++)
            {
                var param = o[i];
                switch (param.Key)
                {
                    case DataType.Bool:
                        {
                            // A bool goes through BinaryWriter.Write directly; the other types go
                            // through BinSerializer.
                            bw.Write((bool)param.Value);
                        }
                        break;
                    case DataType.Integer:
                        {
                            BinSerializer.Write_Int32(bw, (int)param.Value);
                        }
                        break;
                    case DataType.UnsignedInteger:
                        {
                            BinSerializer.Write_UInt32(bw, (uint)param.Value);
                        }
                        break;
                    case DataType.Float:
                        {
                            BinSerializer.Write_Single(bw, (float)param.Value);
                        }
                        break;
                    case DataType.String:
                        {
                            BinSerializer.Write_String(bw, (string)param.Value);
                        }
                        break;
                    default:
                        // An entry with an unknown tag is logged and skipped, and the remaining
                        // entries are still written.
                        LogFile.Instance.LogError("Unknown data value!");
                        break;
                }
            }
		}
        
        /// <summary>
        /// Counts digits, letters and dots; any other character, such as '-' or '+', is ignored. So
        /// "-3" gives Integer, "2.5" gives Float, "1e5" gives String because of the letter, and ""
        /// gives String. Unknown and UnsignedInteger are never returned.
        /// </summary>
        public static DataType ParseType( string value)
		{
			int numberCount = 0, dotCount = 0, other = 0;
			for ( int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if ( char.IsDigit(c))
				{
					numberCount++;
				}
				else if (char.IsLetter(c))
				{
					other++;
				}
				else if ( c == '.')
				{
					dotCount++;
				}
			}

			// resolve
			if ( dotCount == 1 && other == 0 && numberCount >= 1)
			{
                return DataType.Float;
			}
			else if ( other == 0 && numberCount >= 1)
			{
                return DataType.Integer;
			}
			else if ( value.Equals("true", StringComparison.OrdinalIgnoreCase) || value.Equals("false", StringComparison.OrdinalIgnoreCase))
			{
                return DataType.Bool;
			}
            return DataType.String;
		}

		/// <summary>
		/// Returns the value boxed as the CLR type that matches the tag, or null after logging an
		/// error. Callers treat null as a failed parse.
		/// </summary>
		public static object ParseValue( DataType t, string source)
        {
            switch (t)
            {
                case DataType.Bool:
                    {
                        bool b = false;
                        bool success = true;
                        if (source.Equals("true", StringComparison.OrdinalIgnoreCase))
                        {
                            b = true;
                        }
                        else if (source.Equals("false", StringComparison.OrdinalIgnoreCase))
                        {
                            b = false;
                        }
                        else
                        {
                            // Besides true/false, a whole number is taken as a bool: "0" gives
                            // false and "5" gives true. Anything else fails and yields null.
                            if (!Boolean.TryParse(source, out b))
                            {
                                int temp = 0;
                                if (int.TryParse(source, out temp))
                                {
                                    b = temp != 0;
                                }
                                else
                                {
                                    success = false;
                                }
                            }
                            if (!success)
                            {
                                LogFile.Instance.LogError("parse bool value failed!");
                            }
                        }
                        if (success)
                        {
                            return b;
                        }
                    }
                    break;
                case DataType.Integer:
                    {
                        int v = 0;
                        // Int32.TryParse and UInt32.TryParse use the current culture. Float
                        // parsing uses the invariant culture, so "1.5" always reads the dot as a
                        // decimal point.
                        if (Int32.TryParse(source, out v))
                        {
                            return v;
                        }
                        LogFile.Instance.LogError("parse int value failed!");
                    }
                    break;
                case DataType.String:
                    {
                        // Strings are returned as given, with no trimming.
                        return source;
                    }
                case DataType.Float:
                    {
                        float v = 0;
                        if (float.TryParse(source, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
                        {
                            return v;
                        }
                        LogFile.Instance.LogError("parse int float failed!");
                    }
                    break;
                case DataType.UnsignedInteger:
                    {
                        uint v = 0;
                        if (UInt32.TryParse(source, out v))
                        {
                            return v;
                        }
                        LogFile.Instance.LogError("parse uint value failed!");
                    }
                    break;
                // Reached for Unknown, for example when a format entry starts with a letter other
                // than s, f, i, u or b.
                default:
                    LogFile.Instance.LogError("Invalid msg param type!");
                    break;
            }
            return null;
		}

		///  Parse segments once by once according to format
        public static void ParseParams(ref Params o, string source, string format)
        {
            if (null == o || string.IsNullOrEmpty(source))
            {
                return;
            }
            o.Clear();
            if (string.IsNullOrEmpty(format))
            {
                // do auto scan and resolve
                var fragments = source.Split(ParamSep).ToList<string>();
                fragments.RemoveAll(delegate(string s) { return string.IsNullOrEmpty(s); });
                for (int i = 0; i < fragments.Count; i++)
                {
                    var pType = ParseType(fragments[i]);
                    if (pType != DataType.Unknown)
                    {
                        object v = ParseValue(pType, fragments[i]);
                        if (v != null)
                        {
                            o.Add(new KeyValuePair<DataType, object>(pType, v));
                            continue;
                        }
                    }
                    LogFile.Instance.LogError("Invalid paramter: " + fragments[i]);
                    return;
                }
            }
            else
            {
                // A format of exactly "s" keeps the whole source, separators included, as one
                // string, so an object path that contains spaces stays intact.
                if (format.Equals("s", StringComparison.OrdinalIgnoreCase))
                {
                    KeyValuePair<DataType, object> param = new KeyValuePair<DataType, object>( DataType.String, (!string.IsNullOrEmpty(source)? source : string.Empty));
                    o.Add(param);
                }
                else
                {
                    // Fragments are matched to format entries by position. Extra fragments are
                    // ignored unless "..." was reached, and missing fragments just produce fewer
                    // parameters without an error.
                    var formatTypes = format.Split(ParamSep).ToList<string>();
                    var fragments = source.Split(ParamSep).ToList<string>();
                    formatTypes.RemoveAll(delegate(string s) { return string.IsNullOrEmpty(s); });
                    fragments.RemoveAll(delegate(string s) { return string.IsNullOrEmpty(s); });
                    bool bAnyTypes = false;
                    // Example: format "s,..." with source "a.txt 1 2.5". At i=0 the entry "s"
                    // gives String "a.txt". At i=1 the "..." entry switches on auto mode and
                    // itself takes "1" as an Integer. At i=2, "2.5" becomes a Float.
                    for (int i = 0; (i < formatTypes.Count || bAnyTypes) && i < fragments.Count; i++)
                    {
                        if (!bAnyTypes && formatTypes[i].Length == 0)
                            break;
                        DataType type = DataType.Unknown;
                        string rawFormat = (bAnyTypes) ? null : formatTypes[i];
                        if (!bAnyTypes && rawFormat == "...")
                            bAnyTypes = true;
                        if (bAnyTypes)
                        {
                            type = ParseType(fragments[i]);
                        }
                        else
                        {
                            // Only the first character after trimming and lower-casing matters, so
                            // "Int" and "i" both mean Integer.
                            rawFormat = formatTypes[i];
                            rawFormat = rawFormat.Trim();
                            rawFormat = rawFormat.ToLower();
                            type = DataType.Unknown;
                            switch (rawFormat[0])
                            {
                                case 's':
                                    type = DataType.String;
                                    break;
                                case 'f':
                                    type = DataType.Float;
                                    break;
                                case 'i':
                                    type = DataType.Integer;
                                    break;
                                case 'u':
                                    type = DataType.UnsignedInteger;
                                    break;
                                case 'b':
                                    type = DataType.Bool;
                                    break;
                                // The type stays Unknown, so ParseValue returns null and the parse
                                // stops at this argument.
                                default:
                                    LogFile.Instance.LogError("Invalid typename list! [{0}]", format);
                                    break;
                            }
                        }
                        object v = ParseValue( type, fragments[i]);
                        if (v == null)
                        {
                            LogFile.Instance.LogError("parse parameter failed: [{0}]", fragments[i]);
                            return;
                        }
                        else
                        {
                            o.Add(new KeyValuePair<DataType, object>(type, v));
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Follows the same rules as the string overload, except that each list element is already
        /// one fragment. The RemoveAll calls act on the caller's own list, so the caller's empty
        /// entries are removed.
        /// </summary>
        public static void ParseParams(ref Params o, List<string> source, string format)
        {
            if (null == o || null == source || source.Count == 0)
            {
                return;
            }
            o.Clear();
            if (string.IsNullOrEmpty(format))
            {
                // do auto scan and resolve
                var fragments = source;
                fragments.RemoveAll(delegate(string s) { return string.IsNullOrEmpty(s); });
                for (int i = 0; i < fragments.Count; i++)
                {
                    var pType = ParseType(fragments[i]);
                    if (pType != DataType.Unknown)
                    {
                        object v = ParseValue(pType, fragments[i]);
                        if (v != null)
                        {
                            o.Add(new KeyValuePair<DataType, object>(pType, v));
                            continue;
                        }
                    }
                    LogFile.Instance.LogError("Invalid paramter: " + fragments[i]);
                    return;
                }
            }
            else
            {
                if (format.Equals("s", StringComparison.OrdinalIgnoreCase))
                {
                    // With format "s" only the first element is used; later elements are not
                    // joined onto it.
                    KeyValuePair<DataType, object> param = new KeyValuePair<DataType, object>( DataType.String, (!string.IsNullOrEmpty(source[0])? source[0] : string.Empty));
                    o.Add(param);
                }
                else
                {
                    
                    var formatTypes = format.Split(ParamSep).ToList<string>();
                    var fragments = source;
                    
                    formatTypes.RemoveAll(delegate (string s) { return string.IsNullOrEmpty(s); });
                    fragments.RemoveAll(delegate(string s) { return string.IsNullOrEmpty(s); });
                    bool bAnyTypes = false;
                    for( int i = 0; (i < formatTypes.Count || bAnyTypes) && i < fragments.Count; i++)
                    {
                        if( !bAnyTypes && formatTypes[i].Length == 0)
                            break;
                        DataType type = DataType.Unknown;
                        string rawFormat = (bAnyTypes) ? null : formatTypes[i];
                        if( !bAnyTypes && rawFormat == "...")
                            bAnyTypes = true;
                        if( bAnyTypes)
                        {
                            type = ParseType(fragments[i]);
                        }
                        else
                        {
                            rawFormat = formatTypes[i];
                            rawFormat = rawFormat.Trim();
                            rawFormat = rawFormat.ToLower();
                            type = DataType.Unknown;
                            switch (rawFormat[0])
                            {
                                case 's':
                                    type = DataType.String;
                                    break;
                                case 'f':
                                    type = DataType.Float;
                                    break;
                                case 'i':
                                    type = DataType.Integer;
                                    break;
                                case 'u':
                                    type = DataType.UnsignedInteger;
                                    break;
                                case 'b':
                                    type = DataType.Bool;
                                    break;
                                default:
                                    LogFile.Instance.LogError("Invalid typename list! [{0}]", format);
                                    break;
                            }
                        }
                        
                        object v = ParseValue(type, fragments[i]);
                        if (v == null)
                        {
                            LogFile.Instance.LogError("parse parameter failed: [{0}]", fragments[i]);
                            return;
                        }
                        else
                        {
                            o.Add(new KeyValuePair<DataType, object>(type, v));
                        }
                    }
                }
                
            }
        }
        /// <summary>
        /// An unregistered name returns UnDefine and leaves o untouched. Otherwise o is filled
        /// according to that message's registered format.
        /// </summary>
        public static MessageId Parse( ref Params o, string name, string source)
        {
            string format; 
            MessageId msgId = FromMsgName( name, out format);
            if ( msgId != MessageId.UnDefine)
            {
                ParseParams(ref o, source, format);
            }
            return msgId;
        }
	}

	/// <summary>
	/// A MessageDaemon whose pool is filled with Message instances made by the factory lambda.
	/// </summary>
	public class Messenger : MessageDaemon
	{
        /// <summary>
        /// A poolSize of 0 falls back to the default of 10.
        /// </summary>
        public Messenger(int poolSize = 0)
            : base(poolSize == 0 ? PoolSize : poolSize, typeof(Message), () => { return new Message(); })
        { }

        private const int PoolSize = 10;

        private static Messenger _sharedInstance;
        /// <summary>
        /// Created on first access with the default pool size; later accesses return the same
        /// instance.
        /// </summary>
        public static Messenger sharedInstance
        {
            get
            {
                if (null == _sharedInstance)
                {
                    _sharedInstance = new Messenger(PoolSize);
                }
                return _sharedInstance;
            }
        }

        private BaseMessage PostMessage(float delayTime = 0f)
        {
            return null;
        }

        /// <summary>
        /// The pooled message is cast to Message, so the result is null when the base returns
        /// nothing. The id is stamped only when a Message was obtained.
        /// </summary>
        public Message PostMessage(MessageId id, float delayTime = 0f)
        {
            Message msg = base.PostMessage(delayTime) as Message;
            if (null != msg)
            {
                msg.id = (int)id;
            }
            return msg;
        }

        /// <summary>
        /// Takes a message from the pool, sets its id and lets fillParam write its payload, for
        /// example through SendParams. ResetReader then rewinds the message so handlers read the
        /// payload from its start. Returns false when the pool gives no proxy.
        /// </summary>
        public bool Call(MessageId id, Action<Message> fillParam = null)
        {
            MessageProxy proxy = AllocMsg();
            if (null != proxy)
            {
                Message msg = proxy.msg as Message;
                if (null != msg)
                {
                    msg.id = (int)id;
                }
                if (null != msg && null != fillParam)
                {
                    fillParam(msg);
                    msg.ResetReader();
                }
                return Call(msg);
            }
            return false;
        }
	}
}
