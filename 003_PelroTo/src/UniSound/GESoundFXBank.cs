/*
 * Loads named sound effects from an XML definition file into an indexed list and a name-to-index
 * map, and manages the sample buffers behind them. Initialize must run first, because it sets the
 * system object and creates the sound bank that loading, prefetching and Dump all use.
 * LoadSoundFXFile reads folder attributes from the root, then turns each child element into a
 * UniSoundFX with up to ten sample children. It registers each sample path with the bank and
 * passes the finished effect to AddSoundFX. Callers resolve a name to an index through
 * TryGetSoundFXID or GetSoundFXID, then fetch the effect with GetSoundFX; MakeSureSoundFXIsOK and
 * WaitUntilFullyLoaded fill or prefetch its buffers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.Text.RegularExpressions;
using Common;
using BaseMono.Xml;

using SolriTra;
using SolriTra.Internal;

namespace UniSound
{
	/// <summary>
	/// FX音ファイル管理クラス
	/// </summary>
	public class GESoundFXBank
	{
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="system">UNISystem</param>
		public bool Initialize(UniSoundSystemCore system)
		{
            // A second call returns false and keeps the first system and bank, so initialization
            // runs once until Uninitialize clears m_system.
            if ( m_system != null) {
                return false;
            }
            m_system = system;
            m_soundBank = new UniSoundBank();

			LogFile.Instance.Log("GESoundFXBank::Initialize");
            return true;
		}
		
		/// <summary>
		/// 終了処理
		/// </summary>
		public void Uninitialize() {
            m_system = null;
			// The bank's entries are cleared before the reference is dropped, and m_system is
			// nulled so Initialize can run again.
			m_soundBank.Clear();
			m_soundBank = null;
		}
		
		/// <summary>
		/// 音ファイルの読み込み
		/// </summary>
		/// <param name="fileName">読み込むファイル名</param>
		public UniSoundBuffer LoadSound(string fileName, bool onlyInfo) {
            // Goes straight to m_soundBank, so Initialize must have run first.
            return m_soundBank.AddSoundByFileName(fileName, m_system, onlyInfo);
        }
		
		/// <summary>
		/// XMLパーサーでデータ検索する
		/// </summary>
        /// <param name="se">XML要素</param>
        /// <param name="name">フィールド名称</param>
		static private T TryParseValue<T>(System.Security.SecurityElement se, string name)
		{
			if(se == null) {
				return default(T);
			}
			// SecurityElement.Attribute gives null for a missing attribute, so missing and empty
			// values both give default(T), for example 0 for int and null for string. Enums are
			// parsed with Enum.Parse and everything else with Convert.ChangeType, which throws on
			// text that doesn't convert, such as "abc" for an int.
			string v = se.Attribute(name);
			if(string.IsNullOrEmpty(v) == false) {
                Type target = typeof(T);
                if ( target.IsEnum ) {
                    return (T)Enum.Parse(target, v);
                } else {
				    return (T)System.Convert.ChangeType(v, typeof(T));
                }
            } else {
			    return default(T);
            }
		}

		/// <summary>
		/// XMLパーサーでデータ検索する
		/// </summary>
        /// <param name="se">XML要素</param>
        /// <param name="name">フィールド名称</param>
		static private bool TryParseValue<T>(System.Security.SecurityElement se, string name, ref T value)
		{
			if(se == null) {
				return false;
			}
			string v = se.Attribute(name);
			// When the attribute is missing or empty, value is left untouched, so the caller's
			// starting value acts as the default.
			if (string.IsNullOrEmpty(v) == false) {
                Type target = typeof(T);
                if ( target.IsEnum ) {
                    value = (T)Enum.Parse(target, v);
                } else {
				    value = (T)System.Convert.ChangeType(v, target);
                }
            }
			return false;
		}

		/// <summary>
		/// SFXファイルの読み込み
		/// </summary>
		/// <param name="sfxFileName">リソースパス</param>
		public int LoadSoundFXFile(string sfxFileName, string sfxFilePath, bool enableOverwrite)
		{
            LogFile.Instance.Log("LoadSoundFXFile: {0}", sfxFileName);
			//ファイルの読み込み
            System.Security.SecurityElement xmlParse = null;
            // The method returns 1 when the file can't be parsed or the root has no children, and
            // 0 (at the end) otherwise, even when no effect was added.
            SecurityParser monoXmlUtils = MonoXmlUtils.LoadXml(sfxFileName);
            if ( monoXmlUtils != null ) {
                xmlParse = monoXmlUtils.ToXml();
            }
            if (xmlParse == null || xmlParse.Children == null) {
                return 1;
            }
			//フォルダ名などの属性を取得
			string folderName = string.Empty;
			string _region = string.Empty;
			string _languages = string.Empty;
			TryParseValue<string>(xmlParse, "FolderName", ref folderName);
			TryParseValue<string>(xmlParse, "Region", ref _region);
			TryParseValue<string>(xmlParse, "Languages", ref _languages);
            // A FolderName attribute on the root replaces the folder passed in by the caller.
            if (string.IsNullOrEmpty(folderName) == false) {
                sfxFilePath = folderName;
            }

            // Accepted sample paths start with "Sound/", "Default/Sound/", "Localize/a/b/Sound/"
            // or "Default/Localize/a/b/Sound/", where a and b are runs of word characters.
            Regex soundRegex = new Regex(@"^(Default/)?(Localize/(\w+/\w+/))?Sound/");
            // Ordinal, case-sensitive match: only this exact folder uses sample paths unchanged.
            bool isRootSfPath = sfxFilePath == "Assets/Resources";

			//各ノードに渡って
            for (int i = xmlParse.Children.Count, index1 = 0; index1 < i; ++index1) {
				//XmlNodeを取得
                System.Security.SecurityElement node = xmlParse.Children[index1] as System.Security.SecurityElement;
				// Child nodes that are not elements are skipped.
				if (node == null) continue;
				//なんか作る
                UniSoundFX sfx = new UniSoundFX();

				//デフォルト値
				float maxDist = 0;
				float minDist = 0;

		        // Missing attributes leave the UniSoundFX field values as they were.
		        TryParseValue<string>   (node, "SFXName", ref sfx.sfxName);
                TryParseValue<int>      (node, "SampleNum", ref sfx.sampleNum);
                TryParseValue<SoundMixType>(node, "MixType", ref sfx.mixType);
                TryParseValue<SoundType>(node, "SoundType", ref sfx.soundType);
                // The distances are read as integers and widened to float; a missing attribute
                // gives 0.
                maxDist = TryParseValue<int>(node, "MaxDist");
                minDist = TryParseValue<int>(node, "MinDist");

                // Both distances must be nonzero to make the effect 3D. For example, MaxDist=5 and
                // MinDist=20 give maxDist 20 and minDist 5, so swapped attributes still work; if
                // either is 0, the effect stays non-3D.
                if ( Math.Abs(maxDist) > float.Epsilon && Math.Abs(minDist) > float.Epsilon ) 
                {
                    sfx.is3D = true;
                    sfx.maxDist = Math.Max( minDist, maxDist );
                    sfx.minDist = Math.Min( minDist, maxDist );
                }

				int sampleCount = 0;
				// Ten slots match the cap of the inner loop. index2 counts every child, so skipped
				// children still use up the ten.
				UniSoundFX.SampleInfo[] reading_samples = new UniSoundFX.SampleInfo[10];

				//サンプルをXmlNodeから取得
				for (int index2 = 0; node.Children != null && (index2 < node.Children.Count) && (index2 < 10); ++index2)
				{
					//XmlNodeを取得
					System.Security.SecurityElement sampleNode = node.Children[index2] as System.Security.SecurityElement;
					if (sampleNode == null) continue;

					//ファイル名とパス格納
                    string filepath = TryParseValue<string>(sampleNode, "FileName");
                    // A missing FileName gives a null path here, and the sample is skipped like an
                    // invalid path.
                    if (filepath == null || soundRegex.Match(filepath).Success == false) {
                        LogFile.Instance.LogError("Invalid sound file path: {0}", filepath);
                        continue;
                    }
                    // A sample path is used as written when the folder is the resources root or
                    // the path starts with "Default". Otherwise it is joined to the folder, with
                    // backslashes turned into slashes; for example, folder "SE/Battle" and
                    // "Sound/hit.wav" give "SE/Battle/Sound/hit.wav".
                    string LoadFilePath = null;
                    if (isRootSfPath) {
                        LoadFilePath = filepath;
                    } else if (!filepath.StartsWith("Default", StringComparison.OrdinalIgnoreCase)) {
                        LoadFilePath = System.IO.Path.Combine(sfxFilePath, filepath);
                        LoadFilePath = LoadFilePath.Replace('\\', '/');
                    } else {
                        LoadFilePath = filepath;
                    }

					//対象SEの値をセット
                    UniSoundBuffer sd = null;
                    try {
                        // sampleCount never exceeds index2, which stays below 10, so the index is
                        // in range. A slot is reused when the previous sample's AddSound returned
                        // null, because sampleCount did not advance.
                        if ( reading_samples[sampleCount] == null ){
                            reading_samples[sampleCount] = new UniSoundFX.SampleInfo();
                        }
                    } catch (Exception e ) {
                        LogFile.Instance.LogError("{0}-{1}", sampleCount, e);
                    }

					// Each field is read by ref into the slot, so an attribute that is absent
					// keeps whatever value the slot already holds.
					TryParseValue<SoundPlayType>(sampleNode, "PlayType", ref reading_samples[sampleCount].playType);
                    TryParseValue<float>        (sampleNode, "Volume", ref reading_samples[sampleCount].volume);
                    TryParseValue<float>        (sampleNode, "Pan", ref reading_samples[sampleCount].pan);
                    TryParseValue<int>          (sampleNode, "Priority", ref reading_samples[sampleCount].priority);
                    TryParseValue<int>          (sampleNode, "LoopCount", ref reading_samples[sampleCount].loopCount);
                    TryParseValue<int>          (sampleNode, "Probability", ref reading_samples[sampleCount].probability);

					//サウンドデータを登録
					sd = m_soundBank.AddSound(LoadFilePath, m_system, true);
			        if(sd != null){
			            reading_samples[sampleCount].buffer = sd;
						sampleCount++;
			        } else {
                        LogFile.Instance.LogError("file not found! --> {0}", LoadFilePath);
					}
				}

				//サンプル格納
				if (sampleCount>0) {
					// The actual count overrides the declared SampleNum. For example, SampleNum=3
					// with two loaded samples logs a message and stores 2; a missing SampleNum (0)
					// is corrected without logging.
					if (sfx.sampleNum != sampleCount) {
						if( sfx.sampleNum > 0 ){
							LogFile.Instance.Log("GESoundFXBank::loadSoundFXFile {0}: sfx->sampleNum[{1}] != sampleNum[{2}] \n", sfx.sfxName, sfx.sampleNum, sampleCount );
						}
						sfx.sampleNum = sampleCount;
					}
					// Copies the first sampleNum filled slots into an array of exactly that size.
					sfx.samples = new UniSoundFX.SampleInfo[sfx.sampleNum];
					for (int index3 = 0; index3 < sfx.sampleNum; ++index3) {
						sfx.samples[index3] = reading_samples[index3];
					}
				}

				//音データがすべて作れなかった時
				if (sampleCount == 0) {
					//音を登録しない
                    sfx = null;
				}
                //音を登録する
				else if (AddSoundFX(sfx, enableOverwrite) == false) {
                    // In the shown AddSoundFX this happens only for a null effect, so a non-null
                    // effect is always registered.
                    sfx = null;
                }

                if ( sfx != null ) {
                    // Only registered effects get their first random sample chosen.
                    sfx.GenNextSampleRandom();
                }
            }
            return 0;
		}

		/// <summary>
		/// Stream再生の時、サウンドデータ達はAllFinishedであるかどうかを取得する
		/// </summary>
		/// <param name="sfx">SoundFXクラス</param>
		/// <returns>true:Finishedである、false:Finished以外である</returns>
		public bool WaitUntilFullyLoaded(UniSoundFX sfx)
		{
		    // SampleInfo is a reference type (slots are null-checked and created with new), so
		    // assigning s.buffer also fills sfx.samples[i].
		    int donec = 0;
		    for(int i = 0; i < sfx.sampleNum; i++) {
		        UniSoundFX.SampleInfo s = sfx.samples[i];
				if (s.buffer == null) {
					s.buffer = m_soundBank.AddSound(sfx.samples[i].file, m_system, false);
				}
		        // Each pass starts an asynchronous prefetch. Loaded also counts a buffer that
		        // failed, so this loop ends on errors too.
		        s.buffer.Prefetch(true);
		        if(s.buffer.Loaded()) {
		            donec++;
				}
		    }

			// True once every sample is loaded or marked as an error; an effect with sampleNum 0
			// returns true at once.
			return (donec == sfx.sampleNum);
		}

		public bool IncreaseFXDataImmortalCount(UniSoundFX sfx) {
			// True if any sample's buffer had its count raised in the audio cache; null buffers
			// are skipped.
			bool isOk = false;
		    for(int i = 0; i < sfx.sampleNum; ++i) {
		        UniSoundBuffer buffer = sfx.samples[i].buffer;
				if(buffer != null) {
					isOk |= buffer.IncreaseImmortalCount();
				}
			}
			return isOk;
		}
		public bool DecreaseFXDataImmortalCount(UniSoundFX sfx) {
			// True if any sample's buffer had its count lowered; null buffers are skipped.
			bool isOk = false;
		    for(int i = 0; i < sfx.sampleNum; ++i) {
		        UniSoundBuffer buffer = sfx.samples[i].buffer;
				if(buffer != null) {
					isOk |= buffer.DecreaseImmortalCount();
				}
			}
			return isOk;
		}

		//ターゲットサウンドデータが準備出来ているかどうかを確認する
		//指定したサウンドデータｇデータバッファにロードする
		public void MakeSureSoundFXIsOK(UniSoundFX sfx, bool immediately = false) {
            // Samples without a buffer are created through the bank (with false), and existing
            // buffers are prefetched asynchronously unless immediately is true.
            for (int i = 0; i < sfx.sampleNum; ++i) {
				if (sfx.samples[i].buffer == null) {
					UniSoundBuffer buffer = m_soundBank.AddSound(sfx.samples[i].file, m_system, false);
					if(buffer != null) {
				        sfx.samples[i].buffer = buffer;
					}
				} else {
                    sfx.samples[i].buffer.Prefetch( !immediately );
				}
			}
		}
		
		//サウンドデータをバッファから削除する
		public void ReleaseMusicSoundFX(UniSoundFX sfx) {
			// Only Music effects have their buffers unloaded; calls for other sound types do
			// nothing.
			if (sfx.soundType == SoundType.Music) {
        		for (int i = 0; i < sfx.sampleNum; ++i) {
					//リソースを開放
					if (sfx.samples[i].buffer != null){
						sfx.samples[i].buffer.Unload();
					}
				}
			}
		}
		
		/// <summary>
		/// SoundFXを取得する
		/// </summary>
		/// <param name="id">サウンドフレームのID</param>
		public UniSoundFX GetSoundFX(int id)
		{
			// Ids are positions in m_soundFXBank, so any value outside 0..Count-1 gives null
			// instead of throwing.
			if(id >= m_soundFXBank.Count || id < 0) {
				return null;
			}
			return m_soundFXBank[id];
		}

        public bool TryGetSoundFXID(string sfxName, out int id) {
            id = -1;
			// A non-empty global variant is tried as a prefix first. For example, variant "v2_"
			// and name "Hit" look up "v2_Hit", then fall back to "Hit".
			string variant = SolriTra.GlobalStatus.curSFXNameVariant;
			if (string.IsNullOrEmpty(variant) == false) {
                // The combined key is built in a temporary string from StringHack that exists only
                // inside this using block, so it is used for the lookup and never stored.
                using (var nts = StringHack.AllocNTString()) {
                    StringBuilder sb = Common.StringUtils.newStringBuilder;
                    sb.Append(variant);
                    sb.Append(sfxName);
                    string tempFileName = StringHack.MakeTempNTString( /*[out]*/ nts,/*[in]*/ sb);
                    if (m_soundFXBankName.TryGetValue(tempFileName, out id)) {
                        return true;
                    }
                }
			}
            if (m_soundFXBankName.TryGetValue(sfxName, out id)) {
                return true;
            }
			// A failed TryGetValue leaves id at 0, so it is set back to -1 to mark "not found".
			id = -1;
			return false;
        }

		/// <summary>
		/// SoundFXのIDを取得する
		/// </summary>
		/// <param name="sfxName">サウンドフレーム名</param>
		public int GetSoundFXID(string sfxName)
		{
            int id = -1;
            if (!TryGetSoundFXID(sfxName, out id)) {
                // Empty names and "0" fail silently; any other unknown name logs a warning and
                // returns -1.
                if (!string.IsNullOrEmpty(sfxName) && sfxName != "0") {
                    LogFile.Instance.LogWarning("GESoundFXBank::GetSoundFXID failed: not found {0}\n", sfxName);
                }
            }
            return id;
        }

        /// <summary>
        /// Clear empties the bank's contents but keeps the bank, so loading can continue
        /// afterwards.
        /// </summary>
        public void Clear() {
            for (int i = 0; i < m_soundFXBank.Count; ++i) {
                m_soundFXBank[i] = null;
            }
			m_soundFXBank.Clear();
			m_soundFXBankName.Clear();
			if (m_soundBank != null) {
				m_soundBank.Clear();
			}
        }
        /// <summary>
        /// Unlike Clear, this drops the bank reference without clearing it and leaves m_system set.
        /// </summary>
        public void Release() {
            for (int i = 0; i < m_soundFXBank.Count; ++i) {
                m_soundFXBank[i] = null;
            }
			m_soundFXBank.Clear();
			m_soundFXBankName.Clear();
			if (m_soundBank != null) {
                m_soundBank = null;
			}
        }
        /// <summary>
        /// A new name gets the next list index; for example, effects A, B and C added in order get
        /// ids 0, 1 and 2.
        /// </summary>
        public bool AddSoundFX(UniSoundFX sfx, bool enableOverwrite) {
            if ( sfx == null ) {
                return false;
            }
            string sfxName = sfx.sfxName;
            int id = m_soundFXBank.Count;
			int existed_id = 0;
			if (m_soundFXBankName.TryGetValue(sfxName, out existed_id) == false) {
				m_soundFXBankName.Add(sfxName, id);
			} else {
				// With overwrite, the new effect takes the old slot, so its id stays the same.
				// Without overwrite, the effect is still appended after the log, but the name
				// keeps pointing to the first id.
				if (enableOverwrite) {
					m_soundFXBank[existed_id] = null;
					m_soundFXBank[existed_id] = sfx;
					return true;
				}
				LogFile.Instance.Log("SoundFX is ready exist! : {0}, please delete it.", sfx.sfxName);
			}
            m_soundFXBank.Add(sfx);
            return true;
        }
        public List<UniSoundFX> GetSFXList() {
            // The live list is returned, so changes made by the caller affect lookups by id.
            return m_soundFXBank;
        }
        UniSoundBank m_soundBank;
        UniSoundSystemCore m_system;
        List<UniSoundFX> m_soundFXBank = new List<UniSoundFX>();
		Dictionary<string, int> m_soundFXBankName = new Dictionary<string, int>(NTStringComparer.sharedInstance);

		/// <summary>
		/// 読み込み後の処理
		/// </summary>
        public void PostInit() {
            if (m_soundBank != null) {
                m_soundBank.PostLoaded();
            }
        }

        public void FreeMemory(UniSoundBuffer obj) {
            if (obj != null) {
                obj.Release();
            }
        }
        public List<string> GetAllHandleName() {
            //DictionaryのKeyを返す
            List<string> list = new List<string>(m_soundFXBankName.Count);
            // Keys come out in the dictionary's enumeration order, not in id order.
            foreach (var pair in m_soundFXBankName) {
                if (pair.Key != null) {
                    list.Add(pair.Key.ToString());
                }
            }
            return list;
        }
        /// <summary>
        /// 音ファイル配列の情報を吐き出す
        /// </summary>
        public void Dump()
        {
			// Throws when there is no bank, that is, before Initialize or after Uninitialize or
			// Release.
			m_soundBank.Dump();
        }
    }
}
