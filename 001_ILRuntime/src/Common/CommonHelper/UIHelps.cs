/*
 * Shared UI data: default atlas names, a far-off world position, and a helper that finds the
 * middle of an entity's body.
 */
using UnityEngine;

using PelroTo;

namespace Common.CommonHelper
{
    public class UIHelps
    {
        public static readonly string[] defaultUIAtlasAssets = new string[]
        {
            "public_0",
            "public_1",
        };

        public static Vector3 Impossible_WorldPosition = new Vector3(0, 1000.0f, -1000.0f);

        public static Vector3 GetModelBodyPos(Entity entity, out bool isValue)
        {
            if (entity != null)
            {
                Entity character = entity;
                if (character.transform != null)
                {
                    Vector3 pos = character.transform.position;
                    // Raises the position to the middle of the body, scaled by local y. It uses
                    // the radius when twice the radius exceeds the height, otherwise half the
                    // height. Example: radius 0.5, height 3, scale 2: 1 > 3 is false, so it lifts
                    // 1.5 × 2 = 3.
                    pos.y += (character.GetBodyRadius() * 2 > character.GetBodyHeight() ? character.GetBodyRadius() : character.GetBodyHeight() * 0.5f) * character.transform.localScale.y;

                    isValue = true;
                    return pos;
                }
            }


            // A null entity or transform gives Vector3.zero with isValue false.
            isValue = false;
            return Vector3.zero;
        }
    }
}
