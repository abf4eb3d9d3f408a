/*
 * Picks a missile flight curve from a numeric type ID and builds it between a start and a target
 * point, with flight time taken as distance over speed. IDs 0 to 7 map to the private
 * MissileSfxType values. Anything else, and the values 5 and 6 that have no case of their own,
 * falls back to a straight line. CurveTwo alternates its phase through static state shared by all
 * calls.
 */
using static EasyMath;
using System;
using UnityEngine;

namespace PelnoTra
{
    public class MissileCurveSelector
    {
        // 区分一下跟MissileSfx/SfxManager.cs的Shoot判断方式一样，12.12
        static bool m_switch = true;

        /// <summary>
        /// IDs below 8 are cast directly, so 3 gives CurveThree; 8 and above give Straightline, and
        /// a negative ID casts to a value with no case and reaches the default branch.
        /// </summary>
        static private MissileCurveSelector.MissileSfxType SkillIDToMissileSfxType(int skillID)
        {
            MissileCurveSelector.MissileSfxType type = MissileCurveSelector.MissileSfxType.Straightline;
            if (skillID < 8)
            {
                type = (MissileCurveSelector.MissileSfxType)skillID;
            }
            return type;
        }

        public static ConstCurve SelectCurve(int curveTypeID, Vector3 startPos, Vector3 targetPos, float speed = 10, float totalTime = 0)
        {
            ConstCurve constCurve = null;

            MissileCurveSelector.MissileSfxType type_id = SkillIDToMissileSfxType(curveTypeID);
            // Points 20 apart at the default speed 10 give time 2. Speed is passed on only to
            // Straightline, and a speed of 0 gives an infinite time, or NaN when the points
            // coincide.
            float time = (Vector3.Distance(startPos, targetPos) / speed);

            switch (type_id)
            {
                case MissileCurveSelector.MissileSfxType.Straightline:
                    constCurve = new Straightline(time, startPos, targetPos, speed); ;
                    break;
                case MissileCurveSelector.MissileSfxType.CurveOne:
                    {
                        constCurve = new UVNAxisCurve_Rainbow( time, startPos, targetPos, UnityEngine.Random.Range(0.0f, 3.14f) );
                    }
                    break;
                case MissileCurveSelector.MissileSfxType.CurveTwo:
                    {
                        // Successive CurveTwo missiles alternate between phase 0 and phase 3.14,
                        // the flag flipping on each call.
                        if (m_switch)
                        {
                            constCurve = new UVNAxisCurve_Accelerate(time, startPos, targetPos, phase: 0);
                            m_switch = !m_switch;
                        }
                        else
                        {
                            constCurve = new UVNAxisCurve_Accelerate(time, startPos, targetPos, phase: 3.14f);
                            m_switch = !m_switch;
                        }
                    }
                    break;
                case MissileCurveSelector.MissileSfxType.CurveThree:
                    constCurve = new UVNAxisCurve_Serpentine(time, startPos, targetPos);
                    break;
                case MissileCurveSelector.MissileSfxType.CurveFour:
                    constCurve = new UVNAxisCurve_Cyclone(time, startPos, targetPos);
                    break;
                case MissileCurveSelector.MissileSfxType.ObjCurve:
                    {
                       constCurve = new LocalAxisCurve(time, startPos, targetPos, 0.785f);
                    }
                    break;
                default:
                    constCurve = new Straightline(time, startPos, targetPos, speed);
                    break;
            }

            return constCurve;
        }

        private enum MissileSfxType
        {
            Straightline = 0,
            CurveOne = 1,
            CurveTwo = 2,
            CurveThree = 3,
            CurveFour = 4,
            CurveFive = 5,
            CurveSix = 6,
            ObjCurve = 7,
            /// <summary>
            /// Count equals the bound checked in SkillIDToMissileSfxType.
            /// </summary>
            Count = 8
        }
    }
}
