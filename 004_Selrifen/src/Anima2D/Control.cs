using UnityEngine;

namespace Anima2D
{
	/// <summary>
	/// Keeps this transform on the bone's world position and rotation every LateUpdate.
	/// </summary>
	public class Control : MonoBehaviour
	{
	
		[SerializeField]
		Transform m_BoneTransform;
		
		// Bone may change between editor and play mode, so keep a cache
		Bone2D m_CachedBone;
		
		public Color color
		{
			get
			{
				if(m_CachedBone){
					Color col = m_CachedBone.color;
					col.a = 1f;
					return col;
				}else{
					return Color.white;				
				}
			}		
		}
		
		public Bone2D bone
		{
			get
			{
				// The cache is dropped when the serialized transform has been reassigned. A
				// transform without a Bone2D yields null.
				if(m_CachedBone && m_BoneTransform!=m_CachedBone.transform)
				{
					m_CachedBone = null;
				}
				
				if(!m_CachedBone && m_BoneTransform)
				{
					m_CachedBone = m_BoneTransform.GetComponent<Bone2D>();
				}
			
				return m_CachedBone;
			}
			
			set {
				// Assigning null throws.
				m_BoneTransform = value.transform;
			}
		}
		
		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void LateUpdate ()
		{
			if(bone)
			{
				transform.position = bone.transform.position;
				transform.rotation = bone.transform.rotation;
			}
		}
		
	}
}
