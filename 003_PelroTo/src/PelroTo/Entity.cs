/*
 * Runs a scene object whose model and transform belong to an EntitySkin parented under the
 * entity's own GameObject. Initialize and ReInitialize both go through a breakable setup sequence
 * of overridable hooks, and UninitializeXXXX tears the same pieces down. Each Update feeds the
 * current controller command into a state machine, then advances the physics state machine,
 * animation events, yaw rotation and skin. Heading is kept as a yaw angle in radians inside a
 * linear interpolator, with x = sin and z = cos, so 0 faces +Z. Positions are snapped to terrain
 * height plus an offset, and the terrain normal is kept for optional tilting.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using System.Text;
using SolriTra.Internal;
using IxriNix.Gfx.MatFX;

namespace PelroTo
{
	/// <summary>
	/// Entities sort by their numeric code through CompareTo.
	/// </summary>
	public class Entity : IEntitySkinPlugin,IActionCmdTranslator,IAnimEventInterface,IComparable<Entity>,IPFSMHost
	{
		/// <summary>
		/// Squared XZ length below which a target counts as the entity's own spot, so no turn
		/// happens. 0.001 corresponds to a distance of about 0.0316 units.
		/// </summary>
		public const float Epsilon_RotateLenSq = 0.001f;
		public const float Epsilon_MoveToDisSq = 0.01f;
		public const float Epsilon_MoveToBlockErrorDis = 0.001f;
		/// <summary>
		/// Default turning speed in radians per second. At 3π a half turn of π takes about a third
		/// of a second.
		/// </summary>
		public const float BaseRotationSpeed = (3.0f * Mathf.PI);
		public const float BaseMoveSpeed = 5.0f;
		public const int Max_BlockFrame = 30;
		public const int Max_Remoter_BlockFrame = 60;
		/// <summary>
		/// cos(π/4) ≈ 0.707. AlignToGroundNormal does not follow ground normals whose dot with
		/// world up falls below this, i.e. slopes steeper than 45 degrees.
		/// </summary>
		public static readonly float Cosine_MaxGroundSlopAngle = Mathf.Cos (Mathf.PI / 4);

		protected ulong m_code = 0;
		protected BaseScene m_scene = null;
		protected EntityFSM m_fsm = null;
		protected EntityPFSM m_pfsm = null;
		protected ActionCmdController m_controller = null;

		protected float m_bodyScale = 1.0f;
		protected float m_moveSpeedScale = 1.0f;
		/// <summary>
		/// Last direction given to SetDirection. It is compared against so the target angle is not
		/// recomputed for an unchanged direction.
		/// </summary>
		protected Vector3 m_movingDirection = Vector3.forward;
		protected bool m_rotateAble = true;

        /// <summary>
        /// Holds yaw in radians. Get is the current animated angle, GetDest the target, and
        /// UpdateRotation moves the first toward the second.
        /// </summary>
        protected MathEx.Interpolator_Linear m_roter = null;
		protected uint m_lodWeight = 0;
		/// <summary>
		/// While true, the lodWeight, vfxLOD and selfLOD setters ignore new values.
		/// </summary>
		protected bool m_lodImmutable = false;
		/// <summary>
		/// Added to the terrain height every time the entity is snapped to the ground.
		/// </summary>
		private float m_onGroundOffset = 0;
		private bool m_alignToGroundNormal = false;

		protected VFXLODLevel m_vfxLODLevel = VFXLODLevel.Hide;
        protected GameObject m_gameObject = null;
        protected ResourceCache m_resCache = null;
        protected EntitySkin m_skin = null;

        /// <summary>
        /// Written by each ground query and read later by AlignToGroundNormal.
        /// </summary>
        private Vector3 m_groundNormal = Vector3.up;
        /// <summary>
        /// Net count of SetVisible calls: +1 per show and -1 per hide. The skin root stays active
        /// while the count is zero or more.
        /// </summary>
        private int m_hideOpCount = 0;

		/// <summary>
		/// Gives FSM&lt;PhysicsState&gt; an ordering and a hash based on the ids' integer values.
		/// For example, ids 3 and 5 compare as -1, and equal ids compare as 0.
		/// </summary>
		static Entity()
		{
			FSM<PhysicsState>.IDComparer = new FSM<PhysicsState>.IDComparerImp(
				(drName,drOther) => drName == drOther ? 0 : ((int)drName >= (int)drOther ? 1 : -1) );
			FSM<PhysicsState>.IDHashCode = (id) => (int)id;
		}

		public override string ToString ()
        {
			return string.Format("{0}:{1}",GetType().Name,code);
		}

		/// <summary>
		/// Move speed scale divided by body scale. With moveSpeedScale 1.5 and bodyScale 1.5 this
		/// gives 1.0, so a bigger body plays its move animation slower at the same speed.
		/// </summary>
		public float GetCurrentMoveAnimSpeedScale()
        {
			return this.m_moveSpeedScale / this.m_bodyScale;
		}

		public int CompareTo(Entity other) {
			return this.code.CompareTo (other.code);
		}

		/// <summary>
		/// The base LoadSkin returns null, so unless a subclass overrides it this returns false and
		/// builds nothing.
		/// </summary>
		public bool Initialize (BaseScene scene, EntityInitInfo baseInfo)
        {
            m_scene = scene;
			EntitySkin skin = LoadSkin(baseInfo);
			return InitializeBase (skin, scene, baseInfo);
		}

		/// <summary>
		/// Re-grounds only when both coordinates are nonzero. If either is zero, the current
		/// position is kept.
		/// </summary>
		public virtual bool InitializeOfScene(BaseScene scene, float x = 0, float z = 0)
        {
            m_scene = scene;
			if(x != 0 && z != 0) {
				RayCastToGroundXOZ(x,z);
			}
			return true;
		}

		public virtual bool UninitializeOfScene()
        {
			return true;
		}

		/// <summary>
		/// Reuses a given GameObject instead of creating one. The while loop runs at most once and
		/// acts as a block that break can leave. It returns true only if the skin is present, no
		/// step throws and every hook returns true. Fields assigned before a failure stay assigned.
		/// </summary>
		public bool ReInitialize(GameObject go,EntitySkin skin, BaseScene scene, Vector2 pos, ulong code)
        {
			bool success = false;
			while( skin ) {
				try {
					m_code = code;
					m_scene = scene;
                    
                    m_roter = new MathEx.Interpolator_Linear();
                    m_roter.SetSpeed(Entity.BaseRotationSpeed);

					m_gameObject = go;
					// World placement is done on the skin root, so the holder object sits at its
					// parent's origin.
					m_gameObject.transform.localPosition = Vector3.zero;

					StringBuilder sb = StringUtils.newStringBuilder;
					sb.Append('[');
					sb.Append(GetType().Name);
					sb.Append('_');
					sb.Append(code);
					sb.Append(']');
					StringHack.SetObjectName(m_gameObject,sb);

					m_skin = skin;
					m_skin.active = true;
					// m_skin has to be set and parented before RayCastToGroundXOZ, which positions
					// the entity through m_skin.
					m_skin.root.parent = m_gameObject.transform;

					this.RayCastToGroundXOZ(pos.x,pos.y);

					// Components come first, so the resource cache exists before the state
					// machines and the custom hook run. SetupPFSM is skipped when SetupFSM fails.
					if(!InitializeComponent()) {
						break;
					}
					if(!SetupFSM() || !SetupPFSM()) {
						break;
					}
					if(!ReInitializeCustom()) {
						break;
					}

				} catch(Exception e) {
					// An exception is logged and treated as a failed setup.
					Debug.LogException(e);
					break;
				}
				success = true;
				break;
			}
			return success;
		}

		/// <summary>
		/// Same sequence as ReInitialize, with these differences: it creates a fresh GameObject
		/// named "[Entity_code]", takes the code and ground position from baseInfo, calls SetId,
		/// and ends with InitializeCustom instead of ReInitializeCustom.
		/// </summary>
		protected bool InitializeBase(EntitySkin skin, BaseScene scene,EntityInitInfo baseInfo)
        {
			bool success = false;
			while( skin ) {
				try {
					m_code = baseInfo.m_code;
					m_scene = scene;

                    m_roter = new MathEx.Interpolator_Linear();
					m_roter.SetSpeed(Entity.BaseRotationSpeed);

					m_gameObject = new GameObject();

					StringBuilder sb = StringUtils.newStringBuilder;
					sb.Append('[');
                    sb.Append("Entity");
					sb.Append('_');
					sb.Append(code);
					sb.Append(']');
					StringHack.SetObjectName(m_gameObject,sb);

					m_skin = skin;
					m_skin.active = true;
					m_skin.root.parent = m_gameObject.transform;

					this.RayCastToGroundXOZ(baseInfo.m_x,baseInfo.m_z);
					SetId(baseInfo.m_id);

					if(!InitializeComponent()) {
						break;
					}
					if(!SetupFSM() || !SetupPFSM()) {
						break;
					}
					if(!InitializeCustom(baseInfo)) {
						break;
					}

				} catch(Exception e) {
					Debug.LogException(e);
					break;
				}
				success = true;
				break;
			}
			return success;
		}

		protected virtual EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
			return null;
		}

		/// <summary>
		/// The property set is rebuilt whenever IsEntityPropertySetNull says so, which by default
		/// is every call. The resource cache is created only when absent, so a re-initialized
		/// entity keeps its existing cache.
		/// </summary>
		protected virtual bool InitializeComponent()
        {
			if(IsEntityPropertySetNull())
				SetEntityPropertySet();
			if (m_resCache == null) {
				m_resCache = new ResourceCache ();
				m_resCache.SetOwner (this);
				m_resCache.Initialize ();
			}	
			return true;
		}

		protected virtual bool IsEntityPropertySetNull()
        {
			return true;
		}

		protected virtual void SetEntityPropertySet()
        {
		}

		protected virtual void SetId(int id)
        {
		}

		protected virtual bool ReInitializeCustom()
        {
			return true;
		}

		protected virtual bool InitializeCustom(EntityInitInfo baseInfo)
        {
			return true;
		}

		protected virtual bool SetupFSM()
        {
            m_fsm = new EntityFSM(this, 0);
			return true;
		}

		protected virtual bool SetupPFSM()
        {
			m_pfsm = new EntityPFSM (this);
			return true;
		}

		public virtual void OnEquipVisualChanged(EntitySkin.EquipInfoData e)
        {
		}
		public virtual void OnEquipChanged(EntitySkin.EquipInfoData e)
        {
		}
		public virtual void OnEquipVisualChangeJustDone() {
		}

		/// <summary>
		/// Scales the transform, which is the skin root, uniformly, then lets the skin resize its
		/// shadow.
		/// </summary>
		protected virtual void OnBodyScaleChanged()
        {
			float s = m_bodyScale;
			transform.localScale = new Vector3 (s, s, s);
			if (m_skin != null) {
				m_skin.UpdateShadowSize();
			}
		}
		public void ReflushVisual(bool reload = false) {
			if (m_skin != null) {
				m_skin.DirtyAll (reload);
			}
		}
		public virtual void OnPropertyChanged(int propId,int group = 0)
        {
		}
		public virtual string GetEquipResourcePath (EntitySkin.EquipInfoData e)
        {
			return string.Empty;
		}
		protected virtual void UninitializeCustom()
        {
		}

        /// <summary>
        /// Runs the custom hook first, while everything still exists, then releases the cache, both
        /// state machines, the skin and finally the GameObject. An exception is logged and skips
        /// the remaining steps, but the finally block still resets the code to 0.
        /// </summary>
        public void UninitializeXXXX()
        {
			try {
				UninitializeCustom ();
				if (m_resCache != null) {
					m_resCache.Uninitialize ();
					m_resCache = null;
				}
				if (m_fsm != null) {
					m_fsm.Destroy ();
					m_fsm = null;
				}
				if (m_pfsm != null) {
					m_pfsm.Destroy ();
					m_pfsm = null;
				}
				if (m_skin != null) {
					m_skin.Destroy ();
					m_skin = null;
				}
				if (m_gameObject != null) {
					Transform tf = m_gameObject.transform;
					// Children are unparented before DestroyImmediate so they are not destroyed
					// with it. Iterating from the last child keeps indices valid while reparenting
					// shrinks childCount.
					for (int i = tf.childCount - 1; i >= 0; --i) {
						tf.GetChild (i).parent = null;
					}
					// Detached from its parent before being destroyed immediately.
					tf.parent = null;
					UnityEngine.Object.DestroyImmediate (m_gameObject);
					m_gameObject = null;
				}
			} catch (Exception e) {
				LogFile.Instance.LogException (e);
			} finally {
				m_code = 0;
			}
		}

		/// <summary>
		/// One frame runs in this order. The controller advances, and its current command may move
		/// the FSM to a new state. FSM and PFSM each update inside their own try, so a throw in one
		/// does not skip the rest. Then animation events dispatch, yaw advances, pending
		/// transitions settle, and the skin updates last.
		/// </summary>
		public virtual void Update(float elapsedTime)
        {
			if (m_controller != null) {
				m_controller.Update (elapsedTime);
			}
            if(m_fsm != null) {
				ActionCmdController ctr = this.actionCmdController;
                if (ctr != null) {
					CtrCmd cmd = ctr.GetCmd();
                    ActionCmdId actionId = (ActionCmdId)cmd.id;
                    if (actionId != ActionCmdId.Invalid || actionId == ActionCmdId.NoAction) {
						// Maps the command to a target state and asks the FSM to try that
						// transition, passing the command along.
						EntityState state = ActionCmdIdToState.GetTargetState ((ActionCmdId)cmd.id);
                        m_fsm.TryTransTo(state, cmd);
                    }
                }
                try {
                    m_fsm.Update(elapsedTime);
                } catch(Exception e) {
                    Debug.LogException(e);
                } finally {
                    //do nothing;
                }
            }
            if(m_pfsm != null) {
                try {
                    m_pfsm.Update(elapsedTime);
                } catch(Exception e) {
                    Debug.LogException(e);
                } finally {
                    //do nothing;
                }
            }

            HandleAnimEvent();
            UpdateRotation(elapsedTime);

			if (m_fsm != null) {
				// Each Update(0) advances a pending transition without time passing. The loop
				// repeats until no goal state remains, so the frame ends in a settled state.
				while (null != m_fsm.GetGoalState ()) {
					m_fsm.Update (0);
				}	
			}

            if(m_skin != null) {
                m_skin.Update();
			}
		}
		public virtual ModelLODLevel GetVFXModelLOD(int vfxTag)
        {
			return ModelLODLevel.Hide;
		}

		public virtual bool IsLocal()
        {
			return false;
		}

		public virtual bool IsLocalPlayer()
        {
			return false;
		}

		public virtual bool SelfLODUpdateEnabled()
        {
			return false;
		}

		public virtual bool HandleGameMessage(Message msg)
        {
			return true;
		}

		public virtual void ReflushSelfLODLevel()
        {
		}

		public virtual int GetEntityType()
        {
			return 0;
		}

		/// <summary>
		/// Returns the entity with the smallest XZ distance to center, strictly inside radius; on
		/// ties the earlier list entry wins. A null center, a center without a scene, or an empty
		/// list gives null. Entries are skipped when they or center lack a transform.
		/// </summary>
		public static Entity FindNearestEntity<T>(Entity center, List<T> entities, float radius = float.MaxValue)
            where T : Entity
        {
			if (center == null || center.scene == null) {
				return null;
			}
            float shortDis = float.MaxValue;
            Entity fineOne = null;
            for(int i = 0; i < entities.Count; ++i) {
				if (entities [i].transform == null || center.transform == null) {
					continue;
				}
				float dis = entities[i].GetDistance2d(center.position2d);
				if(dis < shortDis && dis < radius) {
					shortDis = dis;
                    fineOne = entities[i] as Entity;
				}
			}
			return fineOne;
		}

        public void DeleteShadow()
        {
            m_skin.RemoveShadow();
        }

		/// <summary>
		/// Replaces position.y with terrain height plus m_onGroundOffset and stores the terrain
		/// normal in m_groundNormal. Both are then passed to the skin, so m_skin must exist.
		/// </summary>
		public void RayCastToGround(Vector3 position)
        {
			float height = 0;
			BaseScene.GetHeightOnTerrain (position.x, position.z, out height, out m_groundNormal);
			position.y = height + m_onGroundOffset;
			m_skin.SyncPositionNormal (position, m_groundNormal);
		}

		public void RayCastToGroundXOZ(float x, float z)
        {
			float height = 0;
			BaseScene.GetHeightOnTerrain (x, z, out height, out m_groundNormal);
			m_skin.SyncPositionNormal (new Vector3 (x, height + m_onGroundOffset, z), m_groundNormal);
		}

		/// <summary>
		/// The vector's y holds world Z.
		/// </summary>
		public void RayCastToGroundXOZ(Vector2 position)
        {
			float height = 0;
			BaseScene.GetHeightOnTerrain (position.x, position.y, out height, out m_groundNormal);
			m_skin.SyncPositionNormal (new Vector3 (position.x, height + m_onGroundOffset, position.y), m_groundNormal);
		}

        public void SetPosition(Vector3 position)
        {
            m_skin.root.position = position;
        }

        /// <summary>
        /// Returns the previous speed so a caller can restore it. A zero or negative speed resets
        /// to BaseRotationSpeed.
        /// </summary>
        public float SetRotationSpeed(float speed = 0.0f)
        {
            float ret = m_roter.GetSpeed();
            if (speed <= 0.0f) {
                speed = Entity.BaseRotationSpeed;
            }
            m_roter.SetSpeed(speed);
            return ret;
        }

		public void SetTargetPosition2d(Vector2 pt, bool smooth = true)
        {
			SetTargetPosition (pt.x,pt.y,smooth);
		}

		public void SetTargetPosition(float x, float z, bool smooth = true)
        {
			// The 0 used for y here is discarded by the next overload, which works only on the XZ
			// plane.
			SetTargetPosition (new Vector3(x,0,z),smooth);
		}

		/// <summary>
		/// Turns to face the point on the XZ plane but does not move the entity. Points closer than
		/// about 0.0316 leave the heading unchanged. The direction is normalized here, so
		/// SetDirection is told to skip its own normalization.
		/// </summary>
		public void SetTargetPosition(Vector3 position, bool smooth = true)
        {
			Vector3 direction = position - m_skin.root.position;
			direction.y = 0;
            float lenSq = direction.sqrMagnitude;
            if(lenSq < Entity.Epsilon_RotateLenSq) {
                return;
            }
			float ilen = 1.0f / Mathf.Sqrt(lenSq);
			direction.x *= ilen;
			direction.z *= ilen;
			SetDirection(direction, smooth, true);
		}

		/// <summary>
		/// Same computation as SetTargetPosition(Vector3).
		/// </summary>
		public void LookAtPosition(Vector3 position, bool smooth = true)
        {
			Vector3 direction = position - m_skin.root.position;
			direction.y = 0;
			float lenSq = direction.sqrMagnitude;
			if(lenSq < Entity.Epsilon_RotateLenSq) {
				return;
			}
			float ilen = 1.0f / Mathf.Sqrt(lenSq);
			direction.x *= ilen;
			direction.z *= ilen;
			SetDirection(direction, smooth, true);
		}

		public Vector2 GetTargetDirection2d(Vector2 position)
        {
			Vector3 sp = m_skin.root.position;
			Vector2 direction = position - MathLib.ToVector2_XOZ(ref sp);
			// The direction is already 2D, with y holding the Z offset. Callers get
			// Vector2.up whenever it collapses below the epsilon.
			float lenSq = direction.sqrMagnitude;
			if(lenSq < Entity.Epsilon_RotateLenSq) {
				return Vector2.up;
			}
			float ilen = 1.0f / Mathf.Sqrt(lenSq);
			direction.x *= ilen;
			direction.y *= ilen;
			return direction;
		}

		/// <summary>
		/// Maps 2D (x, y) to world (x, 0, y), so the vector's y becomes world Z.
		/// </summary>
		public void SetDirection2d(Vector2 direction,bool smooth = true, bool normalized = false)
        {
			if (!m_rotateAble) {
				return;
			}
			Vector3 dir = new Vector3 (direction.x, 0, direction.y);
			SetDirection (dir, smooth,normalized);
		}

		/// <summary>
		/// Points the yaw interpolator at the direction. With smooth true, UpdateRotation animates
		/// the turn over later frames; otherwise the rotation snaps now. With normalized true the
		/// caller's vector is used as given, including its y.
		/// </summary>
		public void SetDirection(Vector3 direction,bool smooth = true, bool normalized = false)
        {
			if (!m_rotateAble) {
				return;
			}
			Vector3 dir = direction;
            if(!normalized) {
                dir.y = 0;
                dir.Normalize();
            }
			if(dir != m_movingDirection) {
				m_movingDirection = dir;
                // Yaw is measured from +Z. The acos of the dot with forward gives 0..π, and the
                // sign comes from x. For example, (1,0,0) gives +π/2, (-1,0,0) gives -π/2 and
                // (0,0,-1) gives π.
                float radian = Mathf.Acos(Vector3.Dot(dir, Vector3.forward));
                if(dir.x < 0) {
                    radian = -radian;
                }
                float curDir = MathLib.NormalizeRadian(m_roter.Get());
                float toDir = MathLib.NormalizeRadian(radian);
                // Shifts the target by a full turn so the rotation goes the short way. From
                // current 3.0 to target -3.0 the raw difference of -6.0 is below -π, so the target
                // becomes about 3.283 and the entity turns 0.283 rad instead of 6.
                float dis = toDir - curDir;
                if(dis < -Mathf.PI) {
                    toDir = toDir + 2 * Mathf.PI;
                } else if(dis > Mathf.PI) {
                    toDir = toDir - 2 * Mathf.PI;
                }
                m_roter.SetCur(curDir);
                m_roter.SetDest(toDir);
			}
			// Without smoothing, the current angle jumps to the destination and the rotation is
			// written at once.
			if(!smooth) {
				m_roter.SetCur(m_roter.GetDest());
				m_skin.root.rotation = Quaternion.Euler(0,m_roter.Get() * MathLib.RadianToAngleFactor, 0);
			}
		}

		/// <summary>
		/// Returns 0 without calling Sqrt when the squared distance is not positive.
		/// </summary>
		public float GetDistance2d(Vector2 pos)
        {
            float disSq = GetSqrDistance2d(pos);
            if(disSq > 0) {
                return Mathf.Sqrt(disSq);
            }
            return 0;
		}

		public float GetDistance2d(Vector3 pos)
        {
            float disSq = GetSqrDistance2d(pos);
            if(disSq > 0) {
                return Mathf.Sqrt(disSq);
            }
            return 0;
        }

		/// <summary>
		/// Measures distance on the XZ plane only; height is ignored.
		/// </summary>
		public float GetSqrDistance2d(Vector3 pos)
        {
			Vector2 vec = MathLib.ToVector2_XOZ(ref pos);
			return (this.position2d - vec).sqrMagnitude;
		}

		public float GetSqrDistance2d(Vector2 pos)
        {
			return (this.position2d - pos).sqrMagnitude;
		}

		public float GetSqrDistance2d(ref Vector2 pos)
        {
			return (this.position2d - pos).sqrMagnitude;
		}

		/// <summary>
		/// Built from the yaw destination, with x = sin and z = cos, so 0 rad is +Z and π/2 is +X.
		/// GetFacingDirection uses the current animated yaw instead, so the two differ during a
		/// turn.
		/// </summary>
		public Vector3 GetMovingDirection()
        {
			float radian = m_roter.GetDest();
            return new Vector3(Mathf.Sin(radian), 0, Mathf.Cos(radian));
        }

		public Vector2 GetMovingDirection2d()		
        {
			float radian = m_roter.GetDest();
            return new Vector2(Mathf.Sin(radian), Mathf.Cos(radian));
        }

		public Vector3 GetFacingDirection()
        {
			float radian = m_roter.Get();
            return new Vector3(Mathf.Sin(radian), 0, Mathf.Cos(radian));
        }

		public Vector2 GetFacingDirection2d()
        {
			float radian = m_roter.Get();
            return new Vector2(Mathf.Sin(radian), Mathf.Cos(radian));
        }

		/// <summary>
		/// Normalizes the angle and applies it to the rotation at once instead of waiting for
		/// UpdateRotation.
		/// </summary>
		public void ResetDirection(float facing = 0.0f)
        {
			facing = MathLib.NormalizeRadian(facing);
            m_roter.Set(facing);
			m_skin.root.rotation = Quaternion.Euler(0,m_roter.Get() * MathLib.RadianToAngleFactor, 0);
		}

		/// <summary>
		/// Snaps to face the target through a non-smooth SetDirection. Nothing happens when the
		/// target is within the epsilon or rotateAble is false.
		/// </summary>
		public void ResetDirection(Vector3 target)
        {
			Vector3 dir = target - m_skin.root.position;
			dir.y = 0;
            float lenSq = dir.sqrMagnitude;
            if(lenSq < Entity.Epsilon_RotateLenSq) {
                return;
            }
            float ilen = 1.0f / Mathf.Sqrt(lenSq);
            dir.x *= ilen;
            dir.z *= ilen;
			SetDirection(dir,false,true);
		}

		public virtual bool Play(string name, WrapMode wrapMode = WrapMode.Default, float crossFadeTime = -1.0f, float speed = 1.0f,
		                 bool fixedSpeed = false, float normalizedTime = 0.0f, int tags = 0)
        {
			return this.m_skin.Play (name, wrapMode, crossFadeTime, speed, fixedSpeed, normalizedTime, tags);
		}

		public bool FreezeAnimation(bool enable = true)
        {
			return this.m_skin.Freeze (enable);
		}

		/// <summary>
		/// Hides and shows nest. Two hides and then one show leave the count at -1, so the entity
		/// is still hidden; one more show brings it to 0 and visible. The count changes even
		/// without a skin, and it is returned.
		/// </summary>
		public int SetVisible(bool visible = true)
        {
			m_hideOpCount += visible ? 1 : -1;
			if (m_skin != null && m_skin.root != null) {
				m_skin.root.gameObject.SetActive (m_hideOpCount >= 0);
			}
			return m_hideOpCount;
		}

        public void ActiveSkin(bool active = true)
        {
            if(m_skin != null) {
                m_skin.active = active;
            }
        }

		public bool ColliderCompare(Collider c)
        {
			return m_skin != null && m_skin.ColliderCompare (c);
		}

		public float GetBodyRadius()
        {
			if (m_skin != null) {
				return m_skin.GetBodyRadius ();
			}
			return 0;
		}
		public float GetBodyHeight()
        {
			if (m_skin != null) {
				return m_skin.GetBodyHeight ();
			}
			return 0;
		}

		public void EnableCollider(bool enable = true)
        {
			if (m_skin != null) {
				m_skin.EnableCollider (enable);
			}
		}

        public void Select()
        {
            OnSelect();
        }

        public void Deselect()
        {
            OnDeselect();
        }

        protected virtual void OnSelect()
        {
        }

        protected virtual void OnDeselect()
        {
        }

        public virtual bool RunASMCmd (string source) {
            return false;
        }

		public virtual void  ActionCmd_StateChange(ActionCmd action, ActionCmdState state)
        {
		}

		/// <summary>
		/// In the base translation, ChangeDirection reports translated. Wait sets cmd.id to 8 but
		/// reports not translated. Idle and any other id leave cmd untouched and return false.
		/// </summary>
		public virtual bool ActionCmd_Translate(ActionCmd action, CtrCmd cmd)
        {
            bool translated = false;
			ActionCmdId actionId = (ActionCmdId)action.m_id;
			switch(actionId) {
			case ActionCmdId.ChangeDirection:
				using(var reader = action.CreateReader()) {
				}
				translated = true;
				break;
			case ActionCmdId.Idle:
				break;
			case ActionCmdId.Wait:
				cmd.id = 8;
				break;
			}
			return translated;
		}

		/// <summary>
		/// Actions that map to no state are always allowed. Otherwise the FSM's current state id is
		/// checked against the target through IsTransAble, so this needs a live FSM.
		/// </summary>
		public bool IsActionEnable(ActionCmdId id)
        {
            EntityState destId = ActionCmdIdToState.GetTargetState(id);
			if (destId == EntityState.EntityState_Invalid) {
				return true;
			}
			return this.IsTransAble (this.fsm.GetCurrentState ().GetId (), (uint)destId);
        }

		protected virtual bool QueryTransAble(uint src,uint dest, ref bool value)
        {
			value = true;
			return true;
		}

		/// <summary>
		/// The bool returned by QueryTransAble is ignored; only the value it writes counts. The
		/// default writes true, so every pair is allowed unless a subclass overrides it.
		/// </summary>
		public bool IsTransAble(uint src, uint dest)
        {
			bool ret = true;
			this.QueryTransAble (src, dest, ref ret);
			return ret;
		}

		/// <summary>
		/// The current state's own rule and the entity-level rule must both agree. Without an FSM
		/// the answer is false.
		/// </summary>
		public bool IsTransAble(uint id)
        {
			if (this.fsm != null) {
				EntityFState state = this.fsm.GetCurrentState ();
				if(!state.IsTransAble(id)) {
					return false;
				}
				if(this.IsTransAble(state.GetId(),id)) {
					return true;
				}
			}
			return false;
		}

		public virtual bool IsXState(EntityState state)
        {
			bool ret = false;
            if(m_fsm != null) {
                ret = ((EntityFSM)m_fsm).GetCurrentState().GetId() == (uint)state;
            }
            return ret;
		}

		public virtual void OnAnimEvent_ActionBegin() { }
		public virtual void OnAnimEvent_ActionEnd() { }
		public virtual void OnAnimEvent_Hit(int index) { }
		public virtual void OnAnimEvent_Missile(int index) { }
		public virtual void OnAnimEvent_BladeBegin() { }
		public virtual void OnAnimEvent_BladeEnd() { }
		public virtual void OnAnimEvent_PlaySFX(string name) { }
		public virtual void OnAnimEvent_FootStep() { }
		public virtual void OnAnimEvent_Command(string cmd) { }
		public virtual void OnAnimEvent_CameraShake(int shakeId) {}
		public virtual void OnAnimEvent_CameraZoom(int zoomId) {}


        /// <summary>
        /// Points the dispatcher at the FSM's current state before draining the queue, so queued
        /// events reach the state active now.
        /// </summary>
        public void HandleAnimEvent()
        {
            if(m_skin != null && m_skin.animEventDispatcher != null) {
                if(this.m_fsm != null) {
					m_skin.animEventDispatcher.target = this.m_fsm.GetCurrentState ();
                }
                m_skin.animEventDispatcher.HandleEventQueue();
            }
        }

		public EntitySkin skin
        {
            get{ return m_skin;}
        }

		public virtual float cameraOffY
		{
			get { return 0.0f; }
		}
		public IxriNix.Gfx.MatFX.IMaterialFSM mfsm
		{
			get
			{
				if (m_skin == null) {
					return null;
				}
				return m_skin.mfsm;
			}
		}

		public virtual EntityPFSMState PFSM_Create(uint id)
        {
            return null;
        }
		public virtual bool PFSM_IsTransAble(uint src, uint dst)
        {
			return false;
		}
		public virtual bool PFSM_IsMutex(uint src, uint dst)
        {
            return false;
        }

		/// <summary>
		/// On ground steeper than 45 degrees the current up is kept. Otherwise up eases toward the
		/// ground normal with SmoothDamp, using a smooth time of 0.05 s and a fresh zero velocity
		/// on each call. The final rotation tilts world up to the new up and then applies the yaw.
		/// </summary>
		protected void AlignToGroundNormal()
        {
            if(m_skin != null && m_skin.root != null) {
				Vector3 newUp;
                if(Vector3.Dot(Vector3.up,m_groundNormal) < Cosine_MaxGroundSlopAngle) {
					newUp = m_skin.root.up;
				} else {
					Vector3 simNorm = Vector3.zero;
					newUp = Vector3.SmoothDamp(m_skin.root.up,m_groundNormal,ref simNorm,0.05f,float.MaxValue,Time.deltaTime);
				}
				m_skin.root.rotation = 
					Quaternion.FromToRotation(Vector3.up, newUp) * 
					Quaternion.Euler(0,m_roter.Get() * MathLib.RadianToAngleFactor, 0);
			}
		}

		/// <summary>
		/// Advances yaw by elapsedTime. Without ground alignment, the rotation is written only when
		/// the angle changed; with alignment, it is rewritten on every call.
		/// </summary>
		protected void UpdateRotation(float elapsedTime)
        {
            float curAngle = m_roter.Get();
            m_roter.Update(elapsedTime);
			if (!m_alignToGroundNormal) {
				if (m_roter.Get () != curAngle && m_skin != null && m_skin.root != null) {
					m_skin.root.rotation = Quaternion.Euler (0, m_roter.Get () * MathLib.RadianToAngleFactor, 0);
				}
			} else {
				AlignToGroundNormal ();
			}	
        }

		public BaseScene scene
		{
			get { return m_scene; }
		}

		public int layer
		{
			get { return m_skin.root.gameObject.layer; }
		}

		public bool isVisible
		{
			get { return m_skin != null && m_skin.root != null && m_skin.root.gameObject.activeSelf; }
		}

		public ActionCmdController actionCmdController
		{
			get { return m_controller; }
			set { this.m_controller = value; }
		}

		public AnimEventDispatcher animationEventDispatcher
		{
			get { return m_skin.animEventDispatcher; }
		}

		public AnimationPlayer animation
		{
			get { return m_skin != null ? m_skin.animPlayer : null; }
		}

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		/// <summary>
		/// This is the skin root, not the entity's own GameObject, and it is null without a skin.
		/// </summary>
		public Transform transform
		{
			get { return model; }
		}

		public Transform model
		{
			get { return m_skin != null ? m_skin.root : null; }
		}

		public EntityFSM fsm
		{
			get { return m_fsm; }
		}

		public EntityPFSM pfsm
		{
			get { return m_pfsm; }
		}

		/// <summary>
		/// Returns the zero vector when there is no skin or no root, so a missing skin reads as the
		/// origin.
		/// </summary>
		public Vector3 position
		{
			get { 
				if (skin == null) {
					return Vector3.zero;
				} else {
					Transform t = skin.root;
					if (t != null) {
						return t.position;
					}
				}
				return Vector3.zero;
			}
		}

		public Vector2 position2d
		{
			get { Vector3 v = position; return MathLib.ToVector2_XOZ(ref v);}
		}

		public ulong code
		{
			get { return m_code; }
		}

		/// <summary>
		/// The getter returns the normalized current yaw. The setter, when the value differs from
		/// the destination, applies the same short-way wrap as SetDirection from the current angle.
		/// It then caches the moving direction from the new destination, and it does not check
		/// rotateAble.
		/// </summary>
		public float facing
		{
			get { return MathLib.NormalizeRadian(m_roter.Get()); }
			set {
				if (m_roter.GetDest() != value) {
					float norVal = MathLib.NormalizeRadian (value);
					float radian = MathLib.NormalizeRadian (m_roter.Get ());
					float dis = norVal - radian;
					if (dis < -Mathf.PI) {
						norVal = norVal + (2.0f * Mathf.PI);
					} else if (dis > Mathf.PI) {
						norVal = norVal - (2.0f * Mathf.PI);
					}
					m_roter.SetCur (radian);
					m_roter.SetDest (norVal);
                    m_movingDirection = GetMovingDirection();
                }
			}
		}

		public float moveSpeedScale
		{
			get { return m_moveSpeedScale; }
			set { m_moveSpeedScale = value; }
		}

		/// <summary>
		/// Zero or negative values become 1, and OnBodyScaleChanged runs only on an actual change.
		/// </summary>
		public float bodyScale
		{
			get { return m_bodyScale; }
			set
			{
				if(value <= 0) {
					value = 1.0f;
				}
				if(value != m_bodyScale) {
					m_bodyScale = value;
					OnBodyScaleChanged();
				}
			}
		}

		public bool rotateAble
		{
			get { return m_rotateAble; }
			set { m_rotateAble = value; }
		}

		public ResourceCache resCache
		{
			get { return m_resCache; }
		}

		public uint lodWeight
		{
			get { return m_lodWeight; }
			set {
				if (!m_lodImmutable) {
					m_lodWeight = value;
				}
			}
		}

		public VFXLODLevel vfxLOD
		{
			get { return m_vfxLODLevel; }
			set {
				if (!m_lodImmutable) {
					m_vfxLODLevel = value;
				}
			}
		}

		/// <summary>
		/// Reads as Hide without a skin. Writes are ignored without a skin or while lodImmutable is
		/// set.
		/// </summary>
		public ModelLODLevel selfLOD
		{
			get { return m_skin != null ? m_skin.lod : ModelLODLevel.Hide; }
			set {
				if (m_skin != null && !m_lodImmutable) {
					m_skin.lod = value;
				}
			}
		}

		public bool lodImmutable
		{
			get { return m_lodImmutable; }
			set { m_lodImmutable = value; }
		}

		public ModelLODLevel modelLOD
		{
			get { return m_skin != null ? m_skin.GetModelLODLevel () : ModelLODLevel.Hide; }
		}

		public bool skinDirty
		{
			get { return m_skin != null ? m_skin.IsDirty () : false; }
		}

		/// <summary>
		/// Changing the offset re-grounds the entity at its current position right away, which
		/// requires a skin.
		/// </summary>
		public virtual float onGroundOffset
		{
			get { return m_onGroundOffset; }
			set {
				if (m_onGroundOffset != value) {
					this.m_onGroundOffset = value;
					RayCastToGround (position);
				}
			}
		}

		public int assetUsageScopeMask
		{
			get	{ return (skin == null) ? 0 : skin.assetUsageScopeMask; }
		}

		/// <summary>
		/// Read by UpdateRotation every frame to choose between plain yaw and tilting to the ground
		/// normal.
		/// </summary>
		public bool alignToGroundNormal
		{
			set { m_alignToGroundNormal = value; }
			get { return m_alignToGroundNormal; }
		}
	}
}
