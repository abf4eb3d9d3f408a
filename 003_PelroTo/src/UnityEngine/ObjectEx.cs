/*
 * Wraps Object.Instantiate in overloads that bracket the clone between
 * SolriTra.ABMApi.BeginLoading and EndLoading, holding a VariantGuard built with an empty string
 * around the call. The guard is disposed before the finally block runs, and EndLoading runs even
 * if BeginLoading or instantiation throws.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class ObjectEx
	{
        public static Object Instantiate(Object original)
        {
            try
            {
                SolriTra.ABMApi.BeginLoading();
                using (new SolriTra.AssetLoader.VariantGuard(string.Empty))
                {
                    return Object.Instantiate(original);
                }
            }
            finally
            {
                SolriTra.ABMApi.EndLoading();
            }
        }

        /// <summary>
        /// Same bracketing as above, placing the clone at the given position and rotation.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            try
            {
                SolriTra.ABMApi.BeginLoading();
                using (new SolriTra.AssetLoader.VariantGuard(string.Empty))
                {
                    return Object.Instantiate(original, position, rotation);
                }
            }
            finally
            {
                SolriTra.ABMApi.EndLoading();
            }
        }
	}
}
