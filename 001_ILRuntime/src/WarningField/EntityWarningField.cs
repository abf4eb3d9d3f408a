/*
 * Keeps the field on its entity, copying position and skin root rotation each frame, skipping
 * frames where entity, skin or root is null.
 */
using SolriTra;
using PelroTo;
using UnityEngine;

namespace WarningField
{
    public class EntityWarningField : WarningField
    {
        public Entity entity;

        protected override void OnUpdate(float time)
        {
            if (entity != null && entity.skin != null && entity.skin.root != null)
            {
                SetPosition(entity.position);
                SetRotation(entity.skin.root.rotation);
            }
        }

    }
}
