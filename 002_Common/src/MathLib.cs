/*
 * MathLib is a static partial class of Unity math helpers: shared constants and preset vectors,
 * camera frustum plane extraction for sphere culling, bit-level float and integer routines,
 * distance and direction helpers, quaternion-to-matrix conversion, matrix products and point
 * transforms, component-wise vector and color arithmetic, and lerp and slerp. For frustum tests,
 * TestSphereWithCameraFustrum asks GetCameraFustrumPlanes for planes. That method recomputes them
 * into one shared static array through _GetCameraFustrumPlanes at most once per frame per camera,
 * and returns that same array to every caller. Most other methods are stateless and read their
 * inputs through ref parameters. Several Obsolete by-value overloads forward to the ref versions.
 */
using System;
using UnityEngine;

public static partial class MathLib
{
    /// <summary>
    /// Full turn in radians as a float; CalculatePitch, CalculateYaw and NormalizeRadian use it to
    /// wrap angles into the range [0, 2π).
    /// </summary>
    public const float    PI2     = (float)(Math.PI * 2.0);						//!< PI constant multiplied by 2
    public const float    PI_Div2 = (float)(Math.PI * 0.5);						//!< PI constant divided by 2
    public const float    PI_Div4 = (float)(Math.PI * 0.25);						//!< PI constant divided by 4
    public const float    PI_Div8 = (float)(Math.PI * 0.125);					//!< PI constant divided by 8

    /// <summary>
    /// Bit flags choosing which planes _GetCameraFustrumPlanes fills, by array index: Left 0, Right
    /// 1, Top 2, Bottom 3, Near 4, Far 5. Each is tested with a bitwise AND, and All sets every bit
    /// except the sign bit, so it covers all six planes.
    /// </summary>
    public enum FustrumPlaneMask
    {
        Left    = 0x00000001,   //!< It will calculate the left plane of the fustrum if set
        Right   = 0x00000002,   //!< It will calculate the right plane of the fustrum if set
        Top     = 0x00000004,   //!< It will calculate the top plane of the fustrum if set
        Bottom  = 0x00000008,   //!< It will calculate the bottom plane of the fustrum if set
        Near    = 0x00000010,   //!< It will calculate the near plane of the fustrum if set
        Far     = 0x00000020,   //!< It will calculate the far plane of the fustrum if set
        All     = 0x7FFFFFFF    //!< Mask which combines all fustrum planes set
    }

    /// <summary>
    /// Plane a*x + b*y + c*z + d = 0. After _GetCameraFustrumPlanes, (a,b,c) has unit length, so
    /// a*x + b*y + c*z + d is the signed distance of a point from the plane. Points inside the
    /// camera's clip volume give non-negative values.
    /// </summary>
    public struct GPlane
    {
        public float a, b, c, d;
    }

    /// <summary>
    /// Row-major 3x3 matrix whose field mRC is row R, column C, as ToMatrix3 and the 3x3 Mul read
    /// and write it.
    /// </summary>
    public struct Matrix3x3
    {
        public float    m00, m01, m02,
                        m10, m11, m12,
                        m20, m21, m22;
    }

    public static readonly float Sqrt2               = Mathf.Sqrt(2.0f);
    /// <summary>
    /// Half of √2, about 0.7071, which is the sine and cosine of 45 degrees; both fields are
    /// computed once when the type is initialized.
    /// </summary>
    public static readonly float Sqrt2Half           = Mathf.Sqrt(2.0f) * 0.5f;

    /// <summary>
    /// Identity rotation and matrix held in static readonly fields.
    /// </summary>
    public static readonly Quaternion Quaternion_identity	= Quaternion.identity;
    public static readonly Matrix4x4 Matrix4x4_identity		= Matrix4x4.identity;

    public static readonly Vector2 Vector2_zero     = Vector2.zero;
    public static readonly Vector2 Vector2_one      = Vector2.one;
    /// <summary>
    /// float.MinValue is the most negative finite float, not the smallest positive one, so the
    /// *_min vectors lie far into negative space and the *_max vectors far into positive space.
    /// </summary>
    public static readonly Vector2 Vector2_max      = new Vector2(float.MaxValue,  float.MaxValue);
    public static readonly Vector2 Vector2_min      = new Vector2(float.MinValue,  float.MinValue);

    public static readonly Vector3 Vector3_zero     = Vector3.zero;
    public static readonly Vector3 Vector3_one      = Vector3.one;
    public static readonly Vector3 Vector3_max      = new Vector3(float.MaxValue,  float.MaxValue,  float.MaxValue);
    public static readonly Vector3 Vector3_min      = new Vector3(float.MinValue,  float.MinValue,  float.MinValue);

    public static readonly Vector4 Vector4_zero     = Vector4.zero;
    public static readonly Vector4 Vector4_one      = Vector4.one;
    public static readonly Vector4 Vector4_max      = new Vector4(float.MaxValue,  float.MaxValue,  float.MaxValue,  float.MaxValue);
    public static readonly Vector4 Vector4_min      = new Vector4(float.MinValue,  float.MinValue,  float.MinValue,  float.MinValue);


    /// <summary>
    /// Camera used for the planes now held in _fustrumPlanes; with _frameCalcedFustrum, which holds
    /// the Time.frameCount of that computation, it decides whether GetCameraFustrumPlanes can reuse
    /// the cached planes. Starting as null means the first call with any camera recomputes.
    /// </summary>
    private static Camera _frameCalcedCamera = null;
    private static int _frameCalcedFustrum = 0;
    /// <summary>
    /// Shared cache of six frustum planes, indexed as in FustrumPlaneMask; every caller of
    /// GetCameraFustrumPlanes receives this same array instance.
    /// </summary>
    private static GPlane[] _fustrumPlanes = new GPlane[6];

    /// <summary>
    /// Constant equal to FustrumPlaneMask.All.
    /// </summary>
    private const FustrumPlaneMask _fpMask = FustrumPlaneMask.All;


    /// <summary>
    /// Explicit layout places i, u and f on the same four bytes, so writing one field and reading
    /// another reinterprets the bits without conversion; IntToFloat relies on this.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    private struct IntOrFloat
    {
        [System.Runtime.InteropServices.FieldOffset(0)]
        public int i;

        [System.Runtime.InteropServices.FieldOffset(0)]
        public uint u;

        [System.Runtime.InteropServices.FieldOffset(0)]
        public float f;

        /**
         * @brief 构造函数
         * @param	_i
         */
        public IntOrFloat(int _i)
        {
            // A struct constructor here must assign every field. Because all three share storage,
            // the last assignment wins, so i ends up holding _i.
            f = 0;
            u = 0;
            i = _i;
        }

        /**
         * @brief 构造函数
         * @param	_f
         */
        public IntOrFloat(float _f)
        {
            // Same rule as the int constructor; f is assigned last, so the stored bits are those
            // of _f.
            i = 0;
            u = 0;
            f = _f;
        }
    }

    //--------------------------------------------------------------------------
    // I: 位面计算 I
    //--------------------------------------------------------------------------
    private static void _GetCameraFustrumPlanes(GPlane[] planes, Camera camera, FustrumPlaneMask fustrumPlaneMask = FustrumPlaneMask.All )
    {
        // The view matrix maps world space to camera space and the projection maps camera space to
        // clip space; their product maps world points straight to clip space, and each plane is
        // the sum or difference of that product's row 3 with row 0, 1 or 2.
        Matrix4x4 vm = camera.worldToCameraMatrix;
        Matrix4x4 pm = camera.projectionMatrix;
        // Initialized only because Mul takes it by ref and ref arguments must be definitely
        // assigned; Mul overwrites all sixteen entries.
        Matrix4x4 vpMatrix = Matrix4x4.identity;

        // Mul computes o = m1 * m2, so vpMatrix = projection * view and the view is applied to a
        // point first; swapping the arguments would give a different matrix and wrong planes.
        MathLib.Mul(ref vpMatrix, ref pm, ref vm);

        // left
        if ( (fustrumPlaneMask & FustrumPlaneMask.Left) != 0 )
        {
            // The clip-space condition -w <= x, written as x + w >= 0, becomes row 3 plus row 0 of
            // the view-projection matrix; the four sums are the raw plane coefficients.
            float a = vpMatrix.m30 + vpMatrix.m00;
            float b = vpMatrix.m31 + vpMatrix.m01;
            float c = vpMatrix.m32 + vpMatrix.m02;
            float d = vpMatrix.m33 + vpMatrix.m03;

            // Despite the name this is the length of the normal (a,b,c), not its square. Dividing
            // all four coefficients by it keeps the plane the same but makes plane values true
            // distances; a zero length would give infinite coefficients.
            float distSq1 = Mathf.Sqrt(a * a + b * b + c * c);
            float num1 = 1.0f / distSq1;

            // Only planes whose mask bit is set are written, so a skipped index keeps whatever was
            // stored there before.
            planes[0].a = a * num1;
            planes[0].b = b * num1;
            planes[0].c = c * num1;
            planes[0].d = d * num1;
        }

        // right
        if ( (fustrumPlaneMask & FustrumPlaneMask.Right) != 0 )
        {
            // x <= w, or w - x >= 0, gives row 3 minus row 0.
            float a = vpMatrix.m30 - vpMatrix.m00;
            float b = vpMatrix.m31 - vpMatrix.m01;
            float c = vpMatrix.m32 - vpMatrix.m02;
            float d = vpMatrix.m33 - vpMatrix.m03;

            float distSq2 = Mathf.Sqrt(a * a + b * b + c * c);
            float num2 = 1.0f / distSq2;

            planes[1].a = a * num2;
            planes[1].b = b * num2;
            planes[1].c = c * num2;
            planes[1].d = d * num2;
        }

        // top
        if ( (fustrumPlaneMask & FustrumPlaneMask.Top) != 0 )
        {
            // y <= w gives row 3 minus row 1.
            float a = vpMatrix.m30 - vpMatrix.m10;
            float b = vpMatrix.m31 - vpMatrix.m11;
            float c = vpMatrix.m32 - vpMatrix.m12;
            float d = vpMatrix.m33 - vpMatrix.m13;

            float distSq3 = Mathf.Sqrt(a * a + b * b + c * c);
            float num3 = 1.0f / distSq3;

            planes[2].a = a * num3;
            planes[2].b = b * num3;
            planes[2].c = c * num3;
            planes[2].d = d * num3;
        }

        // bottom
        if ( (fustrumPlaneMask & FustrumPlaneMask.Bottom) != 0 )
        {
            // -w <= y gives row 3 plus row 1.
            float a = vpMatrix.m30 + vpMatrix.m10;
            float b = vpMatrix.m31 + vpMatrix.m11;
            float c = vpMatrix.m32 + vpMatrix.m12;
            float d = vpMatrix.m33 + vpMatrix.m13;

            float distSq4 = Mathf.Sqrt(a * a + b * b + c * c);
            float num4 = 1.0f / distSq4;

            planes[3].a = a * num4;
            planes[3].b = b * num4;
            planes[3].c = c * num4;
            planes[3].d = d * num4;
        }

        // near
        if ( (fustrumPlaneMask & FustrumPlaneMask.Near) != 0 )
        {
            // -w <= z gives row 3 plus row 2.
            float a = vpMatrix.m30 + vpMatrix.m20;
            float b = vpMatrix.m31 + vpMatrix.m21;
            float c = vpMatrix.m32 + vpMatrix.m22;
            float d = vpMatrix.m33 + vpMatrix.m23;

            float distSq5 = Mathf.Sqrt(a * a + b * b + c * c);
            float num5 = 1.0f / distSq5;

            planes[4].a = a * num5;
            planes[4].b = b * num5;
            planes[4].c = c * num5;
            planes[4].d = d * num5;
        }

        // far
        if ( (fustrumPlaneMask & FustrumPlaneMask.Far) != 0 )
        {
            // z <= w gives row 3 minus row 2.
            float a = vpMatrix.m30 - vpMatrix.m20;
            float b = vpMatrix.m31 - vpMatrix.m21;
            float c = vpMatrix.m32 - vpMatrix.m22;
            float d = vpMatrix.m33 - vpMatrix.m23;

            float distSq6 = Mathf.Sqrt(a * a + b * b + c * c);
            float num6 = 1.0f / distSq6;

            planes[5].a = a * num6;
            planes[5].b = b * num6;
            planes[5].c = c * num6;
            planes[5].d = d * num6;
        }
    }

    /// <summary>
    /// Culls against the frustum of Camera.main only, because no camera is passed on. When there is
    /// no camera the sphere is reported as not visible, the same result as a sphere outside the
    /// frustum.
    /// </summary>
    public static bool TestSphereWithCameraFustrum( Vector3 center, float radius )
    {
        bool isok = false;
        GPlane[] fp = GetCameraFustrumPlanes( out isok );
        if ( isok )
        {
            return TestSphereWithPlanes( fp, center, radius );
        }
        return false;
    }

    /// <summary>
    /// The returned array is the shared cache, not a copy. Its contents change on the next
    /// recompute, and writes by a caller change what later callers read, so callers should use it
    /// within the current frame and not modify it.
    /// </summary>
    public static GPlane[] GetCameraFustrumPlanes( out bool isok, Camera userCamera = null )
    {
        // isok stays true unless no camera is found; in that case the array is still returned,
        // holding whatever planes were cached before, or zeros if none were ever computed.
        isok = true;

        // A camera passed in takes priority; otherwise Camera.main is used.
        Camera mainCamera = userCamera ?? Camera.main;
        if ( mainCamera != null )
        {
            // Recompute when the frame number changed, the camera changed, or the game is not in
            // play mode. Two calls in the same play-mode frame for the same camera compute the
            // planes once and return the cached array the second time.
            if ( Time.frameCount != _frameCalcedFustrum || mainCamera != _frameCalcedCamera || !Application.isPlaying )
            {
                // Called without a mask, so the default All fills all six planes and every cache
                // entry is current.
                MathLib._GetCameraFustrumPlanes( MathLib._fustrumPlanes, mainCamera );

                // The frame and camera are recorded only after the planes are written, so the
                // cache key always describes the stored planes.
                MathLib._frameCalcedFustrum = Time.frameCount;
                MathLib._frameCalcedCamera = mainCamera;
            }
        }
        else
        {
            isok = false;
        }

        return MathLib._fustrumPlanes;
    }


    //--------------------------------------------------------------------------
    // O: 优化计算 O－－ 对一些通用计算是用了优化计算
    //--------------------------------------------------------------------------
    public static float FastAbs( float fval )
    {
        // Clears bit 31, the IEEE-754 sign bit, giving |fval| without a branch: -2.5 becomes 2.5,
        // and -0 becomes +0. Requires the project to allow unsafe code, as do the other
        // pointer-based methods here.
        unsafe
        {
            int i = *(int*)&fval;
            i &= 0x7FFFFFFF;
            return *(float*)&i;
        }
    }

    /// <summary>
    /// Flips the sign bit: 3 becomes -3 and 0 becomes -0. NaN inputs also only change sign.
    /// </summary>
    public static float Negate( float fval )
    {
        unsafe
        {
            uint i = *(uint*)&fval;
            i ^= 0x80000000;
            return *(float*)&i;
        }
    }

    /// <summary>
    /// Reinterprets the float's bits as an int without numeric conversion: 1.0f returns 0x3F800000,
    /// not 1. FloatToInt does the rounding conversion.
    /// </summary>
    public static int F2I( float fval )
    {
        unsafe
        {
            return *(int*)&fval;
        }
    }

    /// <summary>
    /// Inverse of F2I: the int's bits are read as a float, so I2F(F2I(x)) gives back x bit for bit.
    /// </summary>
    public static float I2F( int ival )
    {
        unsafe
        {
            return *(float*)&ival;
        }
    }

    /// <summary>
    /// Computes sqrt(x) as x * (1/sqrt(x)) using InvSqrt, so it carries that method's approximation
    /// error and costs no real square root.
    /// </summary>
    public static float FastSqrt1( float fval )
    {
        unsafe
        {
            int i = *(int*)&fval;

            // Bits 23 to 30 are the exponent field. When it is zero the input is zero or
            // subnormal, and the result is exactly 0, including for -0.
            if ( ((i >> 23) & 255) == 0 )
            {
                // check for square root of zero
                return 0.0f;
            }

            return fval * InvSqrt( fval );
        }
    }

    /// <summary>
    /// Approximates sqrt by halving the exponent in the bit pattern. Removing the bits of 1.0f
    /// (0x3F800000), shifting right once and adding them back halves the unbiased exponent, and the
    /// mantissa bits follow linearly. 4.0f gives exactly 2.0f, 0.25f gives 0.5f, and 2.0f gives
    /// 1.5f instead of 1.414. Clearing the sign first makes -x give the same result as x.
    /// </summary>
    public static float FastSqrt2( float fval )
    {
        unsafe
        {
            int i = *(int*)&fval;

            // remove sign bit
            i &= 0x7FFFFFFF;

            // Arithmetic shift keeps the sign of the difference, so inputs below 1, whose
            // difference is negative, still halve correctly.
            i -= 0x3F800000;
            i >>= 1;
            i += 0x3F800000;

            return *(float*)&i;
        }
    }

    /// <summary>
    /// Approximates 1/sqrt(x): the bit shift plus subtraction from the constant gives a first
    /// guess, and one Newton step y*(1.5 - x/2*y*y) refines it. For x = 4 and a guess of 0.49, the
    /// step gives 0.49 * (1.5 - 2 * 0.2401) = 0.4997, close to 0.5. The result stays approximate,
    /// so use Mathf.Sqrt where exact lengths matter.
    /// </summary>
    public static float InvSqrt( float x )
    {
        unsafe
        {
            float xhalf = 0.5f * x;
            int i = *(int*)&x;            // get bits for floating point value 
            i = 0x5f375a86 - (i >> 1);    // gives initial guess y0
            float y = *(float*)&i;        // convert bits back to float 

            return y * (1.5f - xhalf * y * y);   // Newton step, repeating increases accuracy 
        }
    }

    /// <summary>
    /// Branchless clamp to [0, 1]. First negatives are forced to +0, then the value is reflected as
    /// 1 - f, negatives are forced to 0 again, and it is reflected back. For 1.7: 1 - 1.7 = -0.7
    /// becomes 0, and 1 - 0 = 1. For -0.3: 0, then 1, then 0. In-range values pass through two
    /// subtractions from 1, so a tiny value such as 1e-9 comes back as 0.
    /// </summary>
    public static float Clamp01(float fval)
    {
        unsafe
        {
            int ival;
            int mask;

            ival = *(int*)&fval;
            // Arithmetic shift of the sign bit gives all ones (-1) for negative floats and 0
            // otherwise, so the AND below zeroes exactly the negative inputs.
            mask = ival >> 31;
            ival &= ~mask;

            fval = *(float*)&ival;
            fval = 1.0f - fval;
            ival = *(int*)&fval;
            mask = ival >> 31;
            ival &= ~mask;

            fval = *(float*)&ival;
            fval = 1.0f - fval;

            return fval;
        }
    }

    /// <summary>
    /// Maps fval to the unit range relative to A and B, clamps with Clamp01, then maps back. With A
    /// = 10 and B = 20, 25 gives 1.5, which clamps to 1 and returns 20. B may be smaller than A:
    /// with A = 20 and B = 10, 5 gives 1.5, which clamps to 1 and returns 10. When A equals B the
    /// division is by zero and the result is infinite or NaN.
    /// </summary>
    public static float ClampAB( float fval, float A, float B )
    {
        fval -= A;
        fval /= (B - A);

        fval = Clamp01( fval );

        fval *= (B - A);
        fval += A;

        return fval;
    }

    /// <summary>
    /// Same sign-mask step as the first half of Clamp01: negative values, including -0, become +0
    /// and others pass through unchanged.
    /// </summary>
    public static float ClampNonnegative( float fval )
    {
        unsafe
        {
            int ival;
            int mask;

            ival = *(int*)&fval;
            mask = ival >> 31;
            ival &= ~mask;

            return *(float*)&ival;
        }
    }

    /// <summary>
    /// Rounds to the nearest int by adding 12582912 (1.5 * 2^23). At that size one unit is the
    /// smallest float step, so the FPU rounds the fraction away and the integer lands in the low
    /// mantissa bits, offset by 0x400000. For 3.7 the sum rounds to 12582916, whose masked mantissa
    /// 0x400004 minus 0x400000 gives 4. For -3.7 it gives -4. Ties round to even, so 2.5 gives 2.
    /// Only holds for magnitudes below 2^22.
    /// </summary>
    public static int FloatToInt( float fval )
    {
        unsafe
        {
            fval += (12582912.0f);
            return ((*(int*)&fval) & 0x7fffff) - 0x400000;
        }
    }

    /// <summary>
    /// Reverses FloatToInt. Adding ival to the bits of 12582912.0f places it in the mantissa, and
    /// subtracting that float leaves ival as a float. For 5: bits 0x4B400005 read as 12582917.0,
    /// minus 12582912 gives 5.0. Negative values borrow within the mantissa the same way, so -5
    /// gives -5.0, within about ±2^22.
    /// </summary>
    public static float IntToFloat( int ival )
    {
        // Both unions start from the int constructor; the fields are then set directly so each
        // value can be written as int and read as float.
        IntOrFloat a1 = new IntOrFloat(0);
        IntOrFloat a2 = new IntOrFloat(0);

        a1.i = ival;
        a2.i = 0x4B400000;
        a1.i = a1.i + a2.i;
        a1.f = a1.f - a2.f;

        return a1.f;
    }

    /// <summary>
    /// Takes the exponent field and subtracts the bias 127, which is floor(log2) for positive
    /// normal floats: 10.0 gives 3 and 0.3 gives -2. Zero gives -127.
    /// </summary>
    public static int IntLog2( float fval )
    {
        unsafe
        {
            return ((*(int*)&fval) >> 23) - 127;
        }
    }

    /// <summary>
    /// Largest power of two not above x: for 5, CeilPowerOfTwo(6) = 8 and 8 &gt;&gt; 1 = 4; for 8,
    /// CeilPowerOfTwo(9) = 16, giving 8; for 0 it returns 0.
    /// </summary>
    public static int FloorPowerOfTwo( int x )
    {
        return CeilPowerOfTwo( x + 1 ) >> 1;
    }

    /// <summary>
    /// Subtracting 1, copying the highest set bit into every lower bit and adding 1 gives the
    /// smallest power of two not below x. For 5: 4 = 0b100 spreads to 0b111 = 7, plus 1 is 8. An
    /// exact power such as 8 maps to itself, and 0 maps to 0. Inputs above 2^30 overflow to
    /// int.MinValue in the default unchecked context.
    /// </summary>
    public static int CeilPowerOfTwo( int x )
    {
        x = x - 1;
        x |= x >> 1;
        x |= x >> 2;
        x |= x >> 4;
        x |= x >> 8;
        x |= x >> 16;
        x = x + 1;
        return x;
    }

    public static bool IsPowerOfTwo( int x )
    {
        // x & (x - 1) clears the lowest set bit, so it is zero only when at most one bit is set; x
        // > 0 then rules out 0 and int.MinValue.
        return ((x & (x - 1)) == 0) && (x > 0);
    }

    /// <summary>
    /// Counts set bits in parallel. Adjacent bit pairs first hold their own counts, then each 4-bit
    /// group, then each byte; the last two shift-adds total the bytes, and 0x3F keeps the 0 to 32
    /// result. The masks discard bits brought in by arithmetic shifts, so negative inputs work: -1
    /// gives 32 and 11 (0b1011) gives 3.
    /// </summary>
    public static int BitCount( int x )
    {
        x -= (x >> 1) & 0x55555555;
        x = ((x >> 2) & 0x33333333) + (x & 0x33333333);
        x = (((x >> 4) + x) & 0x0f0f0f0f);
        x += x >> 8;
        return (x + (x >> 16)) & 0x3F;
    }

    /// <summary>
    /// Reverses bit order by swapping adjacent bits, then pairs, nibbles, bytes and the two halves.
    /// The masks drop sign-extended bits from the arithmetic shifts. Example: 1 becomes 0x80000000,
    /// which is int.MinValue.
    /// </summary>
    public static int BitReverse( int x )
    {
        x = ((x >> 0x01) & 0x55555555) | ((x & 0x55555555) << 0x01);
        x = ((x >> 0x02) & 0x33333333) | ((x & 0x33333333) << 0x02);
        x = ((x >> 0x04) & 0x0F0F0F0F) | ((x & 0x0F0F0F0F) << 0x04);
        x = ((x >> 0x08) & 0x00FF00FF) | ((x & 0x00FF00FF) << 0x08);
        return ((x >> 0x10) & 0xFFFF) | (x << 0x10);
    }

    /// <summary>
    /// y is 0 for non-negative x and -1 for negative x. (x ^ y) - y is then x itself, or ~x + 1,
    /// which is -x: for -5, (-5 ^ -1) = 4 and 4 - (-1) = 5. int.MinValue has no positive
    /// counterpart and comes back unchanged.
    /// </summary>
    public static int Abs( int x )
    {
        int y;
        y = x >> 31;
        return (x ^ y) - y;
    }

    /// <summary>
    /// Same sign-bit clear as FastAbs.
    /// </summary>
    public static float Abs( float f )
    {
        unsafe
        {
            int i = *(int*)&f;
            i &= 0x7FFFFFFF;
            return *(float*)&i;
        }
    }

    /// <summary>
    /// Returns the angle in radians between dir and its horizontal projection, mapped into [0, 2π).
    /// Downward directions keep the plain angle and upward ones get 2π minus it. For (1,1,0), the
    /// flattened (1,0,0) has dot 0.7071, so acos gives π/4; y is positive, so the result is 7π/4,
    /// about 5.50. Straight up flattens to a zero vector, whose Normalize leaves it zero, so the
    /// dot is 0 and the result is 3π/2.
    /// </summary>
    public static float CalculatePitch( Vector3 dir )
    {
        Vector3 dir2 = dir;
        dir2.y = 0.0f;
        dir2.Normalize();
        dir.Normalize();

        float dirDot = Vector3.Dot( dir2, dir );
        // Rounding can push the dot of two unit vectors just past ±1, where Acos would return NaN;
        // clamping keeps it in the domain.
        if ( dirDot > +1.0f )
        {
            dirDot = +1.0f;
        }
        if ( dirDot < -1.0f )
        {
            dirDot = -1.0f;
        }

        float pitch = Mathf.Acos( dirDot );

        // have to determine if it's above or below
        if ( dir.y > 0.0f )
        {
            pitch = PI2 - pitch;
        }

        return pitch;
    }

    /// <summary>
    /// Angle in radians from +Z to the horizontal part of dir, measured so it grows through +X, in
    /// [0, 2π): (1,0,0) gives π/2, (0,0,-1) gives π and (-1,0,0) gives 3π/2. A vertical or zero dir
    /// normalizes to zero, giving dot 0 and π/2.
    /// </summary>
    public static float CalculateYaw( Vector3 dir )
    {
        dir.y = 0.0f;
        dir = Vector3.Normalize( dir );

        Vector3 forward = new Vector3( 0, 0, 1 );

        float dirDot = Vector3.Dot( forward, dir );

        if ( dirDot > +1.0f )
        {
            dirDot = +1.0f;
        }

        if ( dirDot < -1.0f )
        {
            dirDot = -1.0f;
        }

        float yaw = Mathf.Acos( dirDot );

        // have to determine if it's left or right
        if ( dir.x < 0.0f )
        {
            yaw = PI2 - yaw;
        }

        return yaw;
    }

    public static float NormalizeAngle( float degree )
    {
        // C# % keeps the sign of the dividend, so negative inputs need 360 added: -30 becomes 330
        // and 725 becomes 5. Inputs that are exact negative multiples of 360 yield -0, which
        // compares equal to 0.
        degree %= 360.0f;

        if ( degree < 0 )
        {
            degree += 360.0f;
        }

        return degree;
    }

    public static float NormalizeRadian( float radian )
    {
        // Same wrap as NormalizeAngle in radians: -π/2 becomes 3π/2.
        radian %= PI2;

        if ( radian < 0 )
        {
            radian += PI2;
        }

        return radian;
    }

    /// <summary>
    /// Lifts a 2D point onto the horizontal plane: its y becomes world z and height is 0.
    /// </summary>
    public static Vector3 ToVector3_XOZ( ref Vector2 point )
    {
        return new Vector3( point.x, 0.0f, point.y );
    }

    [Obsolete( "Please use: ToVector2_XOZ( ref Vector3 point )" )]
    public static Vector2 ToVector2_XOZ( Vector3 point )
    {
        return new Vector2( point.x, point.z );
    }

    /// <summary>
    /// Drops height: world x and z become the 2D x and y.
    /// </summary>
    public static Vector2 ToVector2_XOZ( ref Vector3 point )
    {
        return new Vector2( point.x, point.z );
    }

    /// <summary>
    /// Drops y and w, keeping x and z.
    /// </summary>
    public static Vector2 ToVector2_XOZ( ref Vector4 point )
    {
        return new Vector2( point.x, point.z );
    }

    /**
     * @brief start到end方向向量(归1化）
     * @param start 开始点
     * @param end 结束点
     * @return 方向（归1）
     */
    public static Vector3 GetDirection_XOZ_Fast( ref Vector3 start, ref Vector3 end )
    {
        // Unit horizontal direction from start to end with y = 0, using the approximate InvSqrt.
        // When the points share x and z, so magSq is at most float.Epsilon (the smallest positive
        // float), it returns Vector3.left, (-1,0,0), instead of dividing by zero.
        float dx = end.x - start.x;
        float dz = end.z - start.z;

        float magSq = dx * dx + dz * dz;
        if ( magSq <= float.Epsilon )
        {
            return Vector3.left;
        }

        float invMag = InvSqrt( magSq );

        return new Vector3( dx * invMag, 0.0f, dz * invMag );
    }

    /// <summary>
    /// Same as GetDirection_XOZ_Fast but with an exact square root, and the same Vector3.left
    /// fallback for coincident points.
    /// </summary>
    public static Vector3 GetDirection_XOZ( ref Vector3 start, ref Vector3 end )
    {
        float dx = end.x - start.x;
        float dz = end.z - start.z;

        float magSq = dx * dx + dz * dz;
        if ( magSq <= float.Epsilon )
        {
            return Vector3.left;
        }

        float invMag = 1.0f / Mathf.Sqrt( magSq );
        return new Vector3( dx * invMag, 0.0f, dz * invMag );
    }

    [Obsolete( "Please use: GetDirection_XOZ( ref Vector3 start, ref Vector3 end )" )]
    public static Vector3 GetDirection_XOZ( Vector3 start, Vector3 end )
    {
        // Copies of start and end are passed by ref to the exact version.
        return MathLib.GetDirection_XOZ( ref start, ref end );
    }

    /**
     * @brief start到end方向向量(归1化）
     * @param start 开始点
     * @param end 结束点
     * @return 方向（归1）
     */
    public static Vector2 GetDirectionFast( ref Vector2 start, ref Vector2 end )
    {
        // Approximate unit direction in 2D via InvSqrt. For coincident points it returns (1,1),
        // which has length √2, not 1.
        float dx = end.x - start.x;
        float dy = end.y - start.y;

        float magSq = dx * dx + dy * dy;
        if ( magSq <= float.Epsilon )
        {
            return Vector2.one;
        }

        float invMag = InvSqrt( magSq );

        return new Vector2( dx * invMag, dy * invMag );
    }

    /**
     * @brief start到end方向向量(归1化）
     * @param start 开始点
     * @param end 结束点
     * @return 方向（归1）
     */
    public static Vector3 GetDirectionFast( ref Vector3 start, ref Vector3 end )
    {
        // Approximate 3D unit direction; the coincident-point fallback is (1,1,1), also not unit
        // length.
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float dz = end.z - start.z;

        float magSq = dx * dx + dy * dy + dz * dz;
        if ( magSq <= float.Epsilon )
        {
            return Vector3.one;
        }

        float invMag = InvSqrt( magSq );

        return new Vector3( dx * invMag, dy * invMag, dz * invMag );
    }

    [Obsolete( "Please use: GetDirectionFast( ref Vector2 start, ref Vector2 end )" )]
    public static Vector2 GetDirectionFast( Vector2 start, Vector2 end )
    {
        return MathLib.GetDirectionFast( ref start, ref end );
    }

    [Obsolete( "Please use: GetDirectionFast( ref Vector3 start, ref Vector3 end )" )]
    public static Vector3 GetDirectionFast( Vector3 start, Vector3 end )
    {
        return MathLib.GetDirectionFast( ref start, ref end );
    }

    /**
     * @brief start到end方向向量(归1化）
     * @param start 开始点
     * @param end 结束点
     * @return 方向（归1）
     */
    public static Vector2 GetDirection( ref Vector2 start, ref Vector2 end )
    {
        // Exact 2D unit direction, with the same (1,1) fallback as GetDirectionFast.
        float dx = end.x - start.x;
        float dy = end.y - start.y;

        float magSq = dx * dx + dy * dy;
        if ( magSq <= float.Epsilon )
        {
            return Vector2.one;
        }

        float invMag = 1.0f / Mathf.Sqrt( magSq );

        return new Vector2( dx * invMag, dy * invMag );
    }

    /**
     * @brief start到end方向向量(归1化）
     * @param start 开始点
     * @param end 结束点
     * @return 方向（归1）
     */
    public static Vector3 GetDirection( ref Vector3 start, ref Vector3 end )
    {
        // Exact 3D unit direction. Its fallback returns Vector2.one, which the implicit
        // Vector2-to-Vector3 conversion turns into (1,1,0), unlike the (1,1,1) of the Fast
        // version.
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float dz = end.z - start.z;

        float magSq = dx * dx + dy * dy + dz * dz;
        if ( magSq <= float.Epsilon )
        {
            return Vector2.one;
        }

        float invMag = 1.0f / Mathf.Sqrt( magSq );

        return new Vector3( dx * invMag, dy * invMag, dz * invMag );
    }

    [Obsolete( "Please use: GetDirection( ref Vector2 start, ref Vector2 end )" )]
    public static Vector2 GetDirection( Vector2 start, Vector2 end )
    {
        return MathLib.GetDirection( ref start, ref end );
    }

    [Obsolete( "Please use: GetDirection( ref Vector3 start, ref Vector3 end )" )]
    public static Vector3 GetDirection( Vector3 start, Vector3 end )
    {
        return MathLib.GetDirection( ref start, ref end );
    }

    /**
     * @brief 求XOZ两点距离
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    [Obsolete( "Please use: GetDistance_XOZ( ref Vector3 start, ref Vector3 end )" )]
    public static float GetDistance_XOZ( Vector3 start, Vector3 end )
    {
        // Horizontal distance ignoring y: from (0,5,0) to (3,9,4) it is sqrt(9 + 16) = 5.
        float dx = end.x - start.x;
        float dz = end.z - start.z;
        return Mathf.Sqrt( dx * dx + dz * dz );
    }

    /**
     * @brief 求XOZ两点距离
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    public static float GetDistance_XOZ( ref Vector3 start, ref Vector3 end )
    {
        // Same horizontal distance as the by-value overload, reading the points by ref.
        float dx = end.x - start.x;
        float dz = end.z - start.z;
        return Mathf.Sqrt( dx * dx + dz * dz );
    }

    /**
     * @brief 求XOZ两点距离
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    [Obsolete( "Please use: GetDistance_XOZ_Fast( ref Vector3 start, ref Vector3 end )" )]
    public static float GetDistance_XOZ_Fast( Vector3 start, Vector3 end )
    {
        float dx = end.x - start.x;
        float dz = end.z - start.z;
        // FastSqrt1 gives an approximate length and returns exactly 0 when the points share x and
        // z.
        return FastSqrt1( dx * dx + dz * dz );
    }

    /**
     * @brief 求XOZ两点距离
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    public static float GetDistance_XOZ_Fast( ref Vector3 start, ref Vector3 end )
    {
        float dx = end.x - start.x;
        float dz = end.z - start.z;
        // Approximate horizontal distance through FastSqrt1, reading the points by ref.
        return FastSqrt1( dx * dx + dz * dz );
    }

    /**
     * @brief 求XOZ两点距离的平方
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离平方
     */
    [Obsolete( "Please use: GetDistanceSq_XOZ( ref Vector3 start, ref Vector3 end )" )]
    public static float GetDistanceSq_XOZ( Vector3 start, Vector3 end )
    {
        float dx = end.x - start.x;
        float dz = end.z - start.z;
        // Squared horizontal distance with no root, for comparing against a squared radius:
        // (0,5,0) to (3,9,4) gives 25.
        return dx * dx + dz * dz;
    }

    /**
     * @brief 求XOZ两点距离的平方
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离平方
     */
    public static float GetDistanceSq_XOZ( ref Vector3 start, ref Vector3 end )
    {
        // Squared horizontal distance, reading the points by ref.
        float dx = end.x - start.x;
        float dz = end.z - start.z;
        return dx * dx + dz * dz;
    }

    /**
     * @brief 求两点距离
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    [Obsolete( "Please use: GetDistance( ref Vector2 start, ref Vector2 end )" )]
    public static float GetDistance( Vector2 start, Vector2 end )
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        return Mathf.Sqrt( dx * dx + dy * dy );
    }

    /**
     * @brief 求两点距离
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    public static float GetDistance( ref Vector2 start, ref Vector2 end )
    {
        // Exact 2D Euclidean distance.
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        return Mathf.Sqrt( dx * dx + dy * dy );
    }

    /**
     * @brief 求两点距离
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    [Obsolete( "Please use: GetDistance( ref Vector3 start, ref Vector3 end )" )]
    public static float GetDistance( Vector3 start, Vector3 end )
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float dz = end.z - start.z;
        return Mathf.Sqrt( dx * dx + dy * dy + dz * dz );
    }

    /**
     * @brief 求两点距离
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    public static float GetDistance( ref Vector3 start, ref Vector3 end )
    {
        // Exact 3D Euclidean distance; (0,0,0) to (1,2,2) gives 3.
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float dz = end.z - start.z;
        return Mathf.Sqrt( dx * dx + dy * dy + dz * dz );
    }

    /**
     * @brief 求两点距离
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    [Obsolete( "Please use: GetDistanceFast( ref Vector2 start, ref Vector2 end )" )]
    public static float GetDistanceFast( Vector2 start, Vector2 end )
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        // Approximate 2D distance through FastSqrt1.
        return FastSqrt1( dx * dx + dy * dy );
    }

    /**
     * @brief 求两点距离
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    [Obsolete( "Please use: GetDistanceFast( ref Vector3 start, ref Vector3 end )" )]
    public static float GetDistanceFast( Vector3 start, Vector3 end )
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float dz = end.z - start.z;
        return FastSqrt1( dx * dx + dy * dy + dz * dz );
    }

    /**
     * @brief 求两点距离
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    public static float GetDistanceFast( ref Vector2 start, ref Vector2 end )
    {
        // Approximate 2D distance through FastSqrt1, reading the points by ref.
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        return FastSqrt1( dx * dx + dy * dy );
    }

    /**
     * @brief 求两点距离
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    public static float GetDistanceFast( ref Vector3 start, ref Vector3 end )
    {
        // Approximate 3D distance through FastSqrt1.
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float dz = end.z - start.z;
        return FastSqrt1( dx * dx + dy * dy + dz * dz );
    }

    /**
     * @brief 求两点距离的平方
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    public static float GetDistanceSq( ref Vector2 start, ref Vector2 end )
    {
        // Squared 2D distance with no root.
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        return dx * dx + dy * dy;
    }

    /**
     * @brief 求两点距离的平方
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    [Obsolete( "Please use: GetDistanceSq( ref Vector2 start, ref Vector2 end )" )]
    public static float GetDistanceSq( Vector2 start, Vector2 end )
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        return dx * dx + dy * dy;
    }

    /**
     * @brief 求两点距离的平方
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    public static float GetDistanceSq( ref Vector3 start, ref Vector3 end )
    {
        // Squared 3D distance: (0,0,0) to (1,2,2) gives 9.
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float dz = end.z - start.z;
        return dx * dx + dy * dy + dz * dz;
    }

    /**
     * @brief 求两点距离的平方
     * @param start 开始点
     * @param end 结束点
     * @return 两点距离
     */
    [Obsolete( "Please use: GetDistanceSq( ref Vector3 start, ref Vector3 end )" )]
    public static float GetDistanceSq( Vector3 start, Vector3 end )
    {
        float dx = end.x - start.x;
        float dy = end.y - start.y;
        float dz = end.z - start.z;
        return dx * dx + dy * dy + dz * dz;
    }

    /**
     * @brief 向右找到最接近自己的2乘方
     * @param v		原始值
     */
    public static uint Right_PowerOf2( uint v )
    {
        // Smallest power of two at or above v, found by doubling from 1: 0 and 1 give 1, 5 gives 8
        // and 8 gives 8. v must be at most 2^31; above that, i shifts to 0 and the loop keeps
        // running.
        uint i = 1;

        while ( i < v )
        {
            i <<= 1;
        }

        return i;
    }

    //--------------------------------------------------------------------------
    // O: 优化工具接口 O
    //--------------------------------------------------------------------------
    public static float VectorDot( ref Vector2 a, ref Vector2 b )
    {
        // Sum of component products, the same value as Vector2.Dot, with both vectors read by ref.
        return ((a.x * b.x) + (a.y * b.y));
    }

    /// <summary>
    /// 3D dot product: (1,2,3) with (4,5,6) gives 32.
    /// </summary>
    public static float VectorDot( ref Vector3 a, ref Vector3 b )
    {
        return ((a.x * b.x) + (a.y * b.y) + (a.z * b.z));
    }

    /// <summary>
    /// Dot product over all four components, w included.
    /// </summary>
    public static float VectorDot( ref Vector4 a, ref Vector4 b )
    {
        return ((a.x * b.x) + (a.y * b.y) + (a.z * b.z) + (a.w * b.w));
    }

    /**
     * @brief 随机出方向
     * @return 随机出的方向
     */
    public static Vector3 RandomVector3()
    {
        // Each component is uniform in [-1, 1] and the vector is then normalized, so directions
        // toward the cube's corners come up more often than toward its faces. An all-zero draw
        // would stay zero after Normalize.
        Vector3 refDir = new Vector3( UnityEngine.Random.Range( -1.0f, 1.0f ), UnityEngine.Random.Range( -1.0f, 1.0f ), UnityEngine.Random.Range( -1.0f, 1.0f ) );
        refDir.Normalize();
        return refDir;
    }

    /**
     * @brief 随机出方向
     * @return 随机出的方向
     */
    public static Vector2 RandomVector2()
    {
        // 2D counterpart of RandomVector3: uniform square, then normalized.
        Vector2 refDir = new Vector2( UnityEngine.Random.Range( -1.0f, 1.0f ), UnityEngine.Random.Range( -1.0f, 1.0f ) );
        refDir.Normalize();
        return refDir;
    }

    /**
     * @brief 百分比归约到0-1
     * @param currentNum 当前值
     * @param fullNum 全值
     * @return 百分比
     */
    public static float CalculateRatio( int currentNum, int fullNum )
    {
        // A zero fullNum returns 0 instead of dividing. Otherwise the ratio is clamped to [0, 1]:
        // 3 of 4 gives 0.75, 5 of 4 gives 1 and -1 of 4 gives 0.
        if ( fullNum == 0 )
        {
            return 0.0f;
        }

        return Mathf.Clamp01( (float)currentNum / (float)fullNum );
    }

    /**
     * @brief Quaternion2Matrix
     * @param[out]	o	输出矩阵
     * @param[in]	q	输入四元数
    */
    public static void ToMatrix3( ref Matrix3x3 o, ref Quaternion q )
    {
        // Converts a quaternion to a rotation matrix whose columns are the rotated x, y and z
        // axes. q is assumed to have unit length; a non-unit q gives a matrix that is not a pure
        // rotation. The identity (0,0,0,1) makes every product 0 and yields the identity. 90
        // degrees about Y, q = (0, 0.7071, 0, 0.7071), gives fYY = fWY = 1, so column 0 becomes
        // (0,0,-1), the rotated x axis.
        float fWX, fWY, fWZ;
        float fXX, fXY, fXZ;
        float fYY, fYZ, fZZ;

        // Doubling the components once makes every product below twice the plain product, so
        // entries such as 2xy are computed with one multiply each.
        float tqx = q.x + q.x;
        float tqy = q.y + q.y;
        float tqz = q.z + q.z;

        fXX = q.x * tqx;
        fXY = q.x * tqy;
        fXZ = q.x * tqz;

        fYY = q.y * tqy;
        fYZ = q.y * tqz;

        fZZ = q.z * tqz;

        fWX = q.w * tqx;
        fWY = q.w * tqy;
        fWZ = q.w * tqz;

        o.m00 = 1.0f - ( fYY + fZZ );
        o.m10 = fXY + fWZ;
        o.m20 = fXZ - fWY;

        o.m01 = fXY - fWZ;
        o.m11 = 1.0f - ( fXX + fZZ );
        o.m21 = fYZ + fWX;

        o.m02 = fXZ + fWY;
        o.m12 = fYZ - fWX;
        o.m22 = 1.0f - ( fXX + fYY );
    }

    /**
     * @brief Quaternion2Matrix4
     * @param[out]	o	输出矩阵
     * @param[in]	q	输入四元数
    */
    public static void ToMatrix4( ref Matrix4x4 o, ref Quaternion q )
    {
        // Same rotation as ToMatrix3 written into the upper 3x3, with zero translation and a
        // bottom row of 0 0 0 1. All sixteen entries are assigned, so earlier contents of o do not
        // matter.
        float fWX, fWY, fWZ;
        float fXX, fXY, fXZ;
        float fYY, fYZ, fZZ;

        float tqx = q.x + q.x;
        float tqy = q.y + q.y;
        float tqz = q.z + q.z;

        fXX = q.x * tqx;
        fXY = q.x * tqy;
        fXZ = q.x * tqz;

        fYY = q.y * tqy;
        fYZ = q.y * tqz;

        fZZ = q.z * tqz;

        fWX = q.w * tqx;
        fWY = q.w * tqy;
        fWZ = q.w * tqz;

        o.m00 = 1.0f - (fYY + fZZ);
        o.m10 = fXY + fWZ;
        o.m20 = fXZ - fWY;
        o.m30 = 0.0f;

        o.m01 = fXY - fWZ;
        o.m11 = 1.0f - (fXX + fZZ);
        o.m21 = fYZ + fWX;
        o.m31 = 0.0f;

        o.m02 = fXZ + fWY;
        o.m12 = fYZ - fWX;
        o.m22 = 1.0f - (fXX + fYY);
        o.m32 = 0.0f;

        o.m03 = 0.0f;
        o.m13 = 0.0f;
        o.m23 = 0.0f;
        o.m33 = 1.0f;
    }

    /**
     * @brief Mat3x3相乘
     * @param[in]	o     结果
     * @param[in]	m1    第一个矩阵
     * @param[in]	m2    第二个矩阵
    */
    public static void Mul( ref Matrix3x3 o, ref Matrix3x3 m1, ref Matrix3x3 m2 )
    {
        // o = m1 * m2: each entry is a row of m1 dotted with a column of m2. Every argument is by
        // ref, so o must be a different variable from m1 and m2; otherwise later entries read
        // values already overwritten.
        o.m00 = (m1.m00 * m2.m00) + (m1.m01 * m2.m10) + (m1.m02 * m2.m20);
        o.m01 = (m1.m00 * m2.m01) + (m1.m01 * m2.m11) + (m1.m02 * m2.m21);
        o.m02 = (m1.m00 * m2.m02) + (m1.m01 * m2.m12) + (m1.m02 * m2.m22);

        o.m10 = (m1.m10 * m2.m00) + (m1.m11 * m2.m10) + (m1.m12 * m2.m20);
        o.m11 = (m1.m10 * m2.m01) + (m1.m11 * m2.m11) + (m1.m12 * m2.m21);
        o.m12 = (m1.m10 * m2.m02) + (m1.m11 * m2.m12) + (m1.m12 * m2.m22);

        o.m20 = (m1.m20 * m2.m00) + (m1.m21 * m2.m10) + (m1.m22 * m2.m20);
        o.m21 = (m1.m20 * m2.m01) + (m1.m21 * m2.m11) + (m1.m22 * m2.m21);
        o.m22 = (m1.m20 * m2.m02) + (m1.m21 * m2.m12) + (m1.m22 * m2.m22);
    }

    /**
     * @brief Matrix4相乘
     * @param[in]	o     结果
     * @param[in]	m1    第一个矩阵
     * @param[in]	m2    第二个矩阵
    */
    public static void Mul( ref Matrix4x4 o, ref Matrix4x4 m1, ref Matrix4x4 m2 )
    {
        // 4x4 product o = m1 * m2 with the same aliasing rule: o must not be the same variable as
        // either input. _GetCameraFustrumPlanes passes a separate vpMatrix for this reason.
        o.m00 = (m1.m00 * m2.m00) + (m1.m01 * m2.m10) + (m1.m02 * m2.m20) + (m1.m03 * m2.m30);
        o.m01 = (m1.m00 * m2.m01) + (m1.m01 * m2.m11) + (m1.m02 * m2.m21) + (m1.m03 * m2.m31);
        o.m02 = (m1.m00 * m2.m02) + (m1.m01 * m2.m12) + (m1.m02 * m2.m22) + (m1.m03 * m2.m32);
        o.m03 = (m1.m00 * m2.m03) + (m1.m01 * m2.m13) + (m1.m02 * m2.m23) + (m1.m03 * m2.m33);

        o.m10 = (m1.m10 * m2.m00) + (m1.m11 * m2.m10) + (m1.m12 * m2.m20) + (m1.m13 * m2.m30);
        o.m11 = (m1.m10 * m2.m01) + (m1.m11 * m2.m11) + (m1.m12 * m2.m21) + (m1.m13 * m2.m31);
        o.m12 = (m1.m10 * m2.m02) + (m1.m11 * m2.m12) + (m1.m12 * m2.m22) + (m1.m13 * m2.m32);
        o.m13 = (m1.m10 * m2.m03) + (m1.m11 * m2.m13) + (m1.m12 * m2.m23) + (m1.m13 * m2.m33);

        o.m20 = (m1.m20 * m2.m00) + (m1.m21 * m2.m10) + (m1.m22 * m2.m20) + (m1.m23 * m2.m30);
        o.m21 = (m1.m20 * m2.m01) + (m1.m21 * m2.m11) + (m1.m22 * m2.m21) + (m1.m23 * m2.m31);
        o.m22 = (m1.m20 * m2.m02) + (m1.m21 * m2.m12) + (m1.m22 * m2.m22) + (m1.m23 * m2.m32);
        o.m23 = (m1.m20 * m2.m03) + (m1.m21 * m2.m13) + (m1.m22 * m2.m23) + (m1.m23 * m2.m33);

        o.m30 = (m1.m30 * m2.m00) + (m1.m31 * m2.m10) + (m1.m32 * m2.m20) + (m1.m33 * m2.m30);
        o.m31 = (m1.m30 * m2.m01) + (m1.m31 * m2.m11) + (m1.m32 * m2.m21) + (m1.m33 * m2.m31);
        o.m32 = (m1.m30 * m2.m02) + (m1.m31 * m2.m12) + (m1.m32 * m2.m22) + (m1.m33 * m2.m32);
        o.m33 = (m1.m30 * m2.m03) + (m1.m31 * m2.m13) + (m1.m32 * m2.m23) + (m1.m33 * m2.m33);
    }

    /**
     * @brief 创建SRT矩阵
     * @param[out]	rotM	结果
     * @param[in]	scale	缩放
     * @param[in]	rot		旋转
     * @param[in]	trans	平移
    */
    public static void CreateFromSRT( ref Matrix4x4 rotM, ref Vector3 scale, ref Quaternion rot, ref Vector3 trans )
    {
        // Builds M = T * R * S: ToMatrix4 writes the rotation, scaling each column multiplies the
        // matching local axis, and the translation goes into column 3. A point p then maps to
        // R*(S*p) + T. With scale (2,1,1), column 0 doubles. Translation is added with +=, which
        // equals assignment because ToMatrix4 has just zeroed column 3.
        ToMatrix4( ref rotM, ref rot );

        rotM.m00 *= scale.x;
        rotM.m10 *= scale.x;
        rotM.m20 *= scale.x;

        rotM.m01 *= scale.y;
        rotM.m11 *= scale.y;
        rotM.m21 *= scale.y;

        rotM.m02 *= scale.z;
        rotM.m12 *= scale.z;
        rotM.m22 *= scale.z;

        rotM.m03 += trans.x;
        rotM.m13 += trans.y;
        rotM.m23 += trans.z;
    }

    /**
     * @brief 创建SRT矩阵
     * @param[out]	rotM	结果
     * @param[in]	rot		旋转
     * @param[in]	trans	平移
    */
    public static void CreateFromSRT( ref Matrix4x4 rotM, ref Quaternion rot, ref Vector3 trans )
    {
        // Rotation plus translation only, T * R.
        ToMatrix4( ref rotM, ref rot );

        rotM.m03 += trans.x;
        rotM.m13 += trans.y;
        rotM.m23 += trans.z;
    }

    /**
     * @brief 创建SRT矩阵
     * @param[out]	rotM	结果
     * @param[in]	scale	缩放
     * @param[in]	rot		旋转
    */
    public static void CreateFromSRT( ref Matrix4x4 rotM, ref Vector3 scale, ref Quaternion rot )
    {
        // Rotation and scale only, R * S, leaving the translation ToMatrix4 set to zero.
        ToMatrix4( ref rotM, ref rot );

        rotM.m00 *= scale.x;
        rotM.m10 *= scale.x;
        rotM.m20 *= scale.x;

        rotM.m01 *= scale.y;
        rotM.m11 *= scale.y;
        rotM.m21 *= scale.y;

        rotM.m02 *= scale.z;
        rotM.m12 *= scale.z;
        rotM.m22 *= scale.z;
    }

    /**
     * @brief 坐标变换
     * @param o   变换后的坐标
     * @param mat 矩阵信息
     * @param p   输入坐标
    */
    public static void TransformCoord( ref Vector3 o, ref Matrix4x4 mat, ref Vector3 p )
    {
        // Affine transform: the upper 3x4 rows apply to p with an implied w of 1, and the bottom
        // row is ignored, so there is no perspective divide. o must be a different variable from
        // p, since o.x is written before p.x is read again for o.y.
        o.x = (p.x * mat.m00) + (p.y * mat.m01) + (p.z * mat.m02) + (mat.m03);
        o.y = (p.x * mat.m10) + (p.y * mat.m11) + (p.z * mat.m12) + (mat.m13);
        o.z = (p.x * mat.m20) + (p.y * mat.m21) + (p.z * mat.m22) + (mat.m23);
    }

    /**
     * @brief 坐标变换
     * @param mat 矩阵信息
     * @param p   输入坐标
    */
    public static Vector3 TransformCoord( ref Matrix4x4 mat, ref Vector3 p )
    {
        // Returning a new vector avoids the aliasing rule, so it works even when the caller passes
        // a variable it later assigns the result to.
        return new Vector3( (p.x * mat.m00) + (p.y * mat.m01) + (p.z * mat.m02) + (mat.m03),
                             (p.x * mat.m10) + (p.y * mat.m11) + (p.z * mat.m12) + (mat.m13),
                             (p.x * mat.m20) + (p.y * mat.m21) + (p.z * mat.m22) + (mat.m23) );
    }


    /// <summary>
    /// Full projective transform: after the affine part, the results are divided by w taken from
    /// the bottom row. For an affine matrix w is 1; a w of 0 yields infinities.
    /// </summary>
    public static Vector3 MultiplyPoint( ref Matrix4x4 mat, ref Vector3 v )
    {
        Vector3 res;
        res.x = mat.m00 * v.x + mat.m01 * v.y + mat.m02 * v.z + mat.m03;
        res.y = mat.m10 * v.x + mat.m11 * v.y + mat.m12 * v.z + mat.m13;
        res.z = mat.m20 * v.x + mat.m21 * v.y + mat.m22 * v.z + mat.m23;
        float num = mat.m30 * v.x + mat.m31 * v.y + mat.m32 * v.z + mat.m33;
        // One reciprocal is shared by the three divides.
        num = 1.0f / num;
        res.x *= num;
        res.y *= num;
        res.z *= num;
        return res;
    }

    /// <summary>
    /// Same as MultiplyPoint without the w divide, identical in result to TransformCoord.
    /// </summary>
    public static Vector3 MultiplyPoint3x4( ref Matrix4x4 mat, ref Vector3 v )
    {
        return new Vector3( mat.m00 * v.x + mat.m01 * v.y + mat.m02 * v.z + mat.m03,
                             mat.m10 * v.x + mat.m11 * v.y + mat.m12 * v.z + mat.m13,
                             mat.m20 * v.x + mat.m21 * v.y + mat.m22 * v.z + mat.m23 );
    }

    /// <summary>
    /// Rotates and scales a direction without translation, because column 3 is not used.
    /// </summary>
    public static Vector3 MultiplyVector( ref Matrix4x4 mat, ref Vector3 v )
    {
        return new Vector3( mat.m00 * v.x + mat.m01 * v.y + mat.m02 * v.z,
                             mat.m10 * v.x + mat.m11 * v.y + mat.m12 * v.z,
                             mat.m20 * v.x + mat.m21 * v.y + mat.m22 * v.z );
    }

    /// <summary>
    /// By-ref form of MultiplyPoint; result must not be the same variable as v, since v is read
    /// after result.x is written.
    /// </summary>
    public static void MultiplyPoint( ref Vector3 result, ref Matrix4x4 mat, ref Vector3 v )
    {
        result.x = mat.m00 * v.x + mat.m01 * v.y + mat.m02 * v.z + mat.m03;
        result.y = mat.m10 * v.x + mat.m11 * v.y + mat.m12 * v.z + mat.m13;
        result.z = mat.m20 * v.x + mat.m21 * v.y + mat.m22 * v.z + mat.m23;
        float num = mat.m30 * v.x + mat.m31 * v.y + mat.m32 * v.z + mat.m33;
        num = 1.0f / num;
        result.x *= num;
        result.y *= num;
        result.z *= num;
    }

    /// <summary>
    /// By-ref affine transform with the same rule that result and v must be separate variables.
    /// </summary>
    public static void MultiplyPoint3x4( ref Vector3 result, ref Matrix4x4 mat, ref Vector3 v )
    {
        result.x = mat.m00 * v.x + mat.m01 * v.y + mat.m02 * v.z + mat.m03;
        result.y = mat.m10 * v.x + mat.m11 * v.y + mat.m12 * v.z + mat.m13;
        result.z = mat.m20 * v.x + mat.m21 * v.y + mat.m22 * v.z + mat.m23;
    }

    /// <summary>
    /// By-ref direction transform; result and v must also be separate variables here.
    /// </summary>
    public static void MultiplyVector( ref Vector3 result, ref Matrix4x4 mat, ref Vector3 v )
    {
        result.x = mat.m00 * v.x + mat.m01 * v.y + mat.m02 * v.z;
        result.y = mat.m10 * v.x + mat.m11 * v.y + mat.m12 * v.z;
        result.z = mat.m20 * v.x + mat.m21 * v.y + mat.m22 * v.z;
    }

    /// <summary>
    /// Transforms p as if its z were 0: column 2 of the matrix is skipped, so p.z has no effect.
    /// </summary>
    public static Vector3 TransformCoordXY( ref Matrix4x4 mat, ref Vector3 p )
    {
        return new Vector3( (p.x * mat.m00) + (p.y * mat.m01) + (mat.m03),
                             (p.x * mat.m10) + (p.y * mat.m11) + (mat.m13),
                             (p.x * mat.m20) + (p.y * mat.m21) + (mat.m23) );
    }

    /// <summary>
    /// By-ref form of TransformCoordXY; p.z is ignored, and result must differ from p.
    /// </summary>
    public static void TransformCoordXY( ref Vector3 result, ref Matrix4x4 mat, ref Vector3 p )
    {
        result.x = (p.x * mat.m00) + (p.y * mat.m01) + (mat.m03);
        result.y = (p.x * mat.m10) + (p.y * mat.m11) + (mat.m13);
        result.z = (p.x * mat.m20) + (p.y * mat.m21) + (mat.m23);
    }

    /// <summary>
    /// Same as the Vector3 form but takes a 2D point directly.
    /// </summary>
    public static void TransformCoordXY( ref Vector3 result, ref Matrix4x4 mat, ref Vector2 p )
    {
        result.x = (p.x * mat.m00) + (p.y * mat.m01) + (mat.m03);
        result.y = (p.x * mat.m10) + (p.y * mat.m11) + (mat.m13);
        result.z = (p.x * mat.m20) + (p.y * mat.m21) + (mat.m23);
    }

    /**
     * @brief 设置矩阵的第0列
     * @param mat
     * @param value 设置的值
    */
    public static void Matrix_SetColumn0( ref Matrix4x4 mat, ref Vector4 value )
    {
        // Column 0 holds the matrix's x axis; all four rows are written.
        mat.m00 = value.x;
        mat.m10 = value.y;
        mat.m20 = value.z;
        mat.m30 = value.w;
    }

    /**
     * @brief 设置矩阵的第0列
     * @param mat
     * @param value 设置的值
    */
    public static void Matrix_SetColumn0( ref Matrix4x4 mat, ref Vector3 value )
    {
        // Vector3 form writes rows 0 to 2 only and leaves m30 unchanged.
        mat.m00 = value.x;
        mat.m10 = value.y;
        mat.m20 = value.z;
    }

    /**
     * @brief 设置矩阵的第1列
     * @param mat
     * @param value 设置的值
    */
    public static void Matrix_SetColumn1( ref Matrix4x4 mat, ref Vector4 value )
    {
        // Column 1, the y axis, with all four rows written.
        mat.m01 = value.x;
        mat.m11 = value.y;
        mat.m21 = value.z;
        mat.m31 = value.w;
    }

    /**
     * @brief 设置矩阵的第1列
     * @param mat
     * @param value 设置的值
    */
    public static void Matrix_SetColumn1( ref Matrix4x4 mat, ref Vector3 value )
    {
        // Rows 0 to 2 of column 1; m31 stays as it was.
        mat.m01 = value.x;
        mat.m11 = value.y;
        mat.m21 = value.z;
    }

    /**
     * @brief 设置矩阵的第2列
     * @param mat
     * @param value 设置的值
    */
    public static void Matrix_SetColumn2( ref Matrix4x4 mat, ref Vector4 value )
    {
        // Column 2, the z axis, with all four rows written.
        mat.m02 = value.x;
        mat.m12 = value.y;
        mat.m22 = value.z;
        mat.m32 = value.w;
    }

    /**
     * @brief 设置矩阵的第2列
     * @param mat
     * @param value 设置的值
    */
    public static void Matrix_SetColumn2( ref Matrix4x4 mat, ref Vector3 value )
    {
        // Rows 0 to 2 of column 2; m32 stays as it was.
        mat.m02 = value.x;
        mat.m12 = value.y;
        mat.m22 = value.z;
    }

    /**
     * @brief 设置矩阵的第3列
     * @param mat
     * @param value 设置的值
    */
    public static void Matrix_SetColumn3( ref Matrix4x4 mat, ref Vector4 value )
    {
        // Column 3 holds the translation and, in m33, the homogeneous term.
        mat.m03 = value.x;
        mat.m13 = value.y;
        mat.m23 = value.z;
        mat.m33 = value.w;
    }

    /**
     * @brief 设置矩阵的第3列
     * @param mat
     * @param value 设置的值
    */
    public static void Matrix_SetColumn3( ref Matrix4x4 mat, ref Vector3 value )
    {
        // Sets translation only, leaving m33 unchanged.
        mat.m03 = value.x;
        mat.m13 = value.y;
        mat.m23 = value.z;
    }

    /**
     * @brief 从矩阵数据中提取缩放成分
     * @param matrix 矩阵
     */
    public static Vector3 Matrix_ExtractScale( ref Matrix4x4 matrix )
    {
        // Scale is taken as the length of each of the first three columns, the bottom-row entry
        // included; for an affine matrix that entry is 0. Lengths are never negative, so a
        // mirrored axis comes back as positive scale.
        return new Vector3( new Vector4(matrix.m00, matrix.m10, matrix.m20, matrix.m30).magnitude,
                             new Vector4(matrix.m01, matrix.m11, matrix.m21, matrix.m31).magnitude,
                             new Vector4(matrix.m02, matrix.m12, matrix.m22, matrix.m32).magnitude );
    }

    /**
     * @brief 从矩阵数据中提取旋转成分
     * @param matrix 矩阵
     */
    public static Quaternion Matrix_ExtractRotation( ref Matrix4x4 matrix )
    {
        // Rotation is rebuilt from column 2 as forward and column 1 as up through
        // Quaternion.LookRotation, which uses only their directions, so column scale does not
        // change the result.
        Vector3 forward;
        forward.x = matrix.m02;
        forward.y = matrix.m12;
        forward.z = matrix.m22;

        Vector3 upwards;
        upwards.x = matrix.m01;
        upwards.y = matrix.m11;
        upwards.z = matrix.m21;

        return Quaternion.LookRotation( forward, upwards );
    }

    /**
     * @brief 从矩阵数据中提取位移成分
     * @param matrix 矩阵
     */
    public static Vector3 Matrix_ExtractPosition( ref Matrix4x4 matrix )
    {
        // Translation is read from column 3, the same entries CreateFromSRT writes.
        return new Vector3( matrix.m03, matrix.m13, matrix.m23 );
    }

    /*-------------------- 二元操作符--Beg --------------------*/

    /**
     * @brief vec2相加
     * @param a
     * @param b
     */
    public static Vector2 Add( ref Vector2 a, ref Vector2 b )
    {
        // Component-wise sum returned as a new vector; the inputs are only read.
        return (new Vector2( a.x + b.x, a.y + b.y ));
    }

    /**
     * @brief vec3相加
     * @param a
     * @param b
     */
    public static Vector3 Add( ref Vector3 a, ref Vector3 b )
    {
        return (new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ));
    }

    /**
     * @brief vec4相加
     * @param a
     * @param b
     */
    public static Vector4 Add( ref Vector4 a, ref Vector4 b )
    {
        return (new Vector4( a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w ));
    }

    /**
     * @brief 颜色相加
     * @param a
     * @param b
     */
    public static Color Add( ref Color a, ref Color b )
    {
        // Colors are added without clamping, so channels can exceed 1.
        return (new Color( a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a ));
    }

    /**
     * @brief vec2相加
     * @param a
     * @param b
     */
    public static void AddSelf( ref Vector2 a, ref Vector2 b )
    {
        // In-place variant: a receives a + b. Passing the same variable twice doubles it.
        a.x += b.x;
        a.y += b.y;
    }

    /**
     * @brief vec3相加
     * @param a
     * @param b
     */
    public static void AddSelf( ref Vector3 a, ref Vector3 b )
    {
        a.x += b.x;
        a.y += b.y;
        a.z += b.z;
    }

    /**
     * @brief vec4相加
     * @param a
     * @param b
     */
    public static void AddSelf( ref Vector4 a, ref Vector4 b )
    {
        a.x += b.x;
        a.y += b.y;
        a.z += b.z;
        a.w += b.w;
    }

    /**
     * @brief 颜色相加
     * @param a
     * @param b
     */
    public static void AddSelf( ref Color a, ref Color b )
    {
        // In-place color sum with no clamping.
        a.r += b.r;
        a.g += b.g;
        a.b += b.b;
        a.a += b.a;
    }

    /**
     * @brief vec2相减
     * @param a
     * @param b
     */
    public static Vector2 Sub( ref Vector2 a, ref Vector2 b )
    {
        // Returns a - b component-wise.
        return (new Vector2( a.x - b.x, a.y - b.y ));
    }

    /**
     * @brief vec3相减
     * @param a
     * @param b
     */
    public static Vector3 Sub( ref Vector3 a, ref Vector3 b )
    {
        return (new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ));
    }

    /**
     * @brief vec4相减
     * @param a
     * @param b
     */
    public static Vector4 Sub( ref Vector4 a, ref Vector4 b )
    {
        return (new Vector4( a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w ));
    }

    /**
     * @brief 颜色相减
     * @param a
     * @param b
     */
    public static Color Sub( ref Color a, ref Color b )
    {
        // Channels can go below 0 because nothing clamps them.
        return (new Color( a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a ));
    }

    /**
     * @brief vec2相减
     * @param a
     * @param b
     */
    public static void SubSelf( ref Vector2 a, ref Vector2 b )
    {
        // In-place: a becomes a - b.
        a.x -= b.x;
        a.y -= b.y;
    }

    /**
     * @brief vec3相减
     * @param a
     * @param b
     */
    public static void SubSelf( ref Vector3 a, ref Vector3 b )
    {
        a.x -= b.x;
        a.y -= b.y;
        a.z -= b.z;
    }

    /**
     * @brief vec4相减
     * @param a
     * @param b
     */
    public static void SubSelf( ref Vector4 a, ref Vector4 b )
    {
        a.x -= b.x;
        a.y -= b.y;
        a.z -= b.z;
        a.w -= b.w;
    }

    /**
     * @brief 颜色相减
     * @param a
     * @param b
     */
    public static void SubSelf( ref Color a, ref Color b )
    {
        a.r -= b.r;
        a.g -= b.g;
        a.b -= b.b;
        a.a -= b.a;
    }

    /**
     * @brief vec2缩放
     * @param a
     * @param b
     */
    public static Vector2 Scale( ref Vector2 a, float b )
    {
        // Multiplies every component by the scalar b.
        return (new Vector2( a.x * b, a.y * b ));
    }

    /**
     * @brief vec3缩放
     * @param a
     * @param b
     */
    public static Vector3 Scale( ref Vector3 a, float b )
    {
        return (new Vector3( a.x * b, a.y * b, a.z * b ));
    }

    /**
     * @brief vec4缩放
     * @param a
     * @param b
     */
    public static Vector4 Scale( ref Vector4 a, float b )
    {
        return (new Vector4( a.x * b, a.y * b, a.z * b, a.w * b ));
    }

    /**
     * @brief 颜色缩放
     * @param a
     * @param b
     */
    public static Color Scale( ref Color a, float b )
    {
        // Scales alpha as well as the color channels.
        return (new Color( a.r * b, a.g * b, a.b * b, a.a * b ));
    }

    /**
     * @brief vec2相乘
     * @param a
     * @param b
     */
    public static Vector2 Mul( ref Vector2 a, ref Vector2 b )
    {
        // Component-wise (Hadamard) product, neither a dot nor a cross product: (1,2) times (3,4)
        // gives (3,8).
        return (new Vector2( a.x * b.x, a.y * b.y ));
    }

    /**
     * @brief vec3相乘
     * @param a
     * @param b
     */
    public static Vector3 Mul( ref Vector3 a, ref Vector3 b )
    {
        return (new Vector3( a.x * b.x, a.y * b.y, a.z * b.z ));
    }

    /**
     * @brief vec4相乘
     * @param a
     * @param b
     */
    public static Vector4 Mul( ref Vector4 a, ref Vector4 b )
    {
        return (new Vector4( a.x * b.x, a.y * b.y, a.z * b.z, a.w * b.w ));
    }

    /**
     * @brief 颜色相乘
     * @param a
     * @param b
     */
    public static Color Mul( ref Color a, ref Color b )
    {
        // Channel-by-channel product, alpha included.
        return (new Color( a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a ));
    }

    /**
     * @brief vec2缩放
     * @param a
     * @param b
     */
    public static void ScaleSelf( ref Vector2 a, float b )
    {
        // In-place scalar scale of a.
        a.x *= b;
        a.y *= b;
    }

    /**
     * @brief vec3缩放
     * @param a
     * @param b
     */
    public static void ScaleSelf( ref Vector3 a, float b )
    {
        a.x *= b;
        a.y *= b;
        a.z *= b;
    }

    /**
     * @brief vec4缩放
     * @param a
     * @param b
     */
    public static void ScaleSelf( ref Vector4 a, float b )
    {
        a.x *= b;
        a.y *= b;
        a.z *= b;
        a.w *= b;
    }

    /**
     * @brief 颜色缩放
     * @param a
     * @param b
     */
    public static void ScaleSelf( ref Color a, float b )
    {
        // In-place scale of all four channels, alpha included.
        a.r *= b;
        a.g *= b;
        a.b *= b;
        a.a *= b;
    }

    /**
     * @brief vec2相乘
     * @param a
     * @param b
     */
    public static void MulSelf( ref Vector2 a, ref Vector2 b )
    {
        // In-place component-wise product: a.x *= b.x and so on.
        a.x *= b.x;
        a.y *= b.y;
    }

    /**
     * @brief vec3相乘
     * @param a
     * @param b
     */
    public static void MulSelf( ref Vector3 a, ref Vector3 b )
    {
        a.x *= b.x;
        a.y *= b.y;
        a.z *= b.z;
    }

    /**
     * @brief vec4相乘
     * @param a
     * @param b
     */
    public static void MulSelf( ref Vector4 a, ref Vector4 b )
    {
        a.x *= b.x;
        a.y *= b.y;
        a.z *= b.z;
        a.w *= b.w;
    }

    /**
     * @brief 颜色相乘
     * @param a
     * @param b
     */
    public static void MulSelf( ref Color a, ref Color b )
    {
        // In-place channel product.
        a.r *= b.r;
        a.g *= b.g;
        a.b *= b.b;
        a.a *= b.a;
    }

    /**
     * @brief 三维插值
     * @param a
     * @param b
     * @param t
     */
    public static Vector3 Lerp( ref Vector3 a, ref Vector3 b, float t )
    {
        // a + (b - a) * t per component with t unclamped, so values outside [0, 1] extrapolate: a
        // = (0,0,0), b = (1,2,3) and t = 2 give (2,4,6).
        return (new Vector3( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t, a.z + ( b.z - a.z ) * t ));
    }

    /**
     * @brief 二维插值
     * @param a
     * @param b
     * @param t
     */
    public static Vector2 Lerp( ref Vector2 a, ref Vector2 b, float t )
    {
        // 2D version of the unclamped linear blend.
        return (new Vector2( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t ));
    }

    /**
     * @brief 四维插值
     * @param a
     * @param b
     * @param t
     */
    public static Vector4 Lerp( ref Vector4 a, ref Vector4 b, float t )
    {
        // Four-component unclamped blend, w included.
        return (new Vector4( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t, a.z + ( b.z - a.z ) * t, a.w + ( b.w - a.w ) * t ));
    }

    /**
     * @brief 颜色插值
     * @param a
     * @param b
     * @param t
     */
    public static Color Lerp( ref Color a, ref Color b, float t )
    {
        // Blends the four channels as a Vector4 and converts the result to Color; t is not
        // clamped.
        return ((Color)(new Vector4( a.r + ( b.r - a.r ) * t, a.g + ( b.g - a.g ) * t, a.b + ( b.b - a.b ) * t, a.a + ( b.a - a.a ) * t )));
    }

    /**
     * @brief 三维插值
     * @param a
     * @param b
     * @param t
     */
    [Obsolete( "Please use: Lerp( ref Vector3 a, ref Vector3 b, float t )" )]
    public static Vector3 Lerp( Vector3 a, Vector3 b, float t )
    {
        // Copies are passed by ref to the ref version.
        return MathLib.Lerp( ref a, ref b, t );
    }

    /**
     * @brief 二维插值
     * @param a
     * @param b
     * @param t
     */
    [Obsolete( "Please use: Lerp( ref Vector2 a, ref Vector2 b, float t )" )]
    public static Vector2 Lerp( Vector2 a, Vector2 b, float t )
    {
        return MathLib.Lerp( ref a, ref b, t );
    }

    /**
     * @brief 四维插值
     * @param a
     * @param b
     * @param t
     */
    [Obsolete( "Please use: Lerp( ref Vector4 a, ref Vector4 b, float t )" )]
    public static Vector4 Lerp( Vector4 a, Vector4 b, float t )
    {
        return MathLib.Lerp( ref a, ref b, t );
    }

    /**
     * @brief 颜色插值
     * @param a
     * @param b
     * @param t
     */
    [Obsolete( "Please use: Lerp( ref Color a, ref Color b, float t )" )]
    public static Color Lerp( Color a, Color b, float t )
    {
        return MathLib.Lerp( ref a, ref b, t );
    }

    /*-------------------- 二元操作符--End --------------------*/

    /**
     * @brief 四元数归1化
     * @param q
     */
    public static void QNormalize( ref Quaternion q )
    {
        // Squares are summed in float and the root is taken in double. At lengths below roughly
        // 1e-5, q is left exactly as passed rather than being divided by a near-zero length.
        double num3 = Math.Sqrt( q.x * q.x  + q.y * q.y + q.z * q.z + q.w * q.w );

        if ( num3 > 0.000009999999747378752 )
        {
            double num2 = 1.0 / num3;

            q.x = (float)(q.x * num2);
            q.y = (float)(q.y * num2);
            q.z = (float)(q.z * num2);
            q.w = (float)(q.w * num2);
        }
    }

    /**
     * @brief 四元数插值
     * @param a
     * @param b
     * @param t
     */
    [Obsolete( "Please use: Slerp( ref Quaternion a, ref Quaternion b, float t )" )]
    public static Quaternion Slerp( Quaternion a, Quaternion b, float t )
    {
        return MathLib.Slerp( ref a, ref b, t );
    }

    /**
     * @brief 四元数插值
     * @param a
     * @param b
     * @param t
     */
    public static Quaternion Slerp( ref Quaternion a, ref Quaternion b, float t )
    {
        // Spherical interpolation from a to b with t unclamped. Identity to 90 degrees about Y at
        // t = 0.5 gives omega = π/4 and both weights sin(π/8)/sin(π/4) = 0.5412, producing (0,
        // 0.3827, 0, 0.9239), a 45-degree turn about Y.
        float scale0 = 0, scale1 = 0;

        // The 4D dot product of unit quaternions is the cosine of the angle between them on the
        // unit sphere.
        float cosom = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        Quaternion end;

        // q and -q describe the same rotation; negating b when the dot is negative makes the blend
        // take the shorter arc.
        if ( cosom >= 0.0f )
        {
            end = b;
        }
        else
        {
            cosom = -cosom;
            end.x = -b.x;
            end.y = -b.y;
            end.z = -b.z;
            end.w = -b.w;
        }

        // When the quaternions are almost equal, sin(omega) is near zero and dividing by it would
        // be unstable, so plain linear weights are used; that result is not renormalized and can
        // be slightly shorter than unit length.
        if ( ( 1.0f - cosom ) > 0.000001f )
        {
            float omega = Mathf.Acos( cosom );
            float invSinOmega = 1.0f / Mathf.Sin( omega );

            scale0 = Mathf.Sin( ( 1.0f - t ) * omega ) * invSinOmega;
            scale1 = Mathf.Sin( t * omega ) * invSinOmega;
        }
        else
        {
            // very close
            scale0 = 1.0f - t;
            scale1 = t;
        }

        // Weighted sum of a and the possibly negated end; at t = 0 it equals a, and at t = 1 it
        // equals end.
        return new Quaternion( a.x * scale0 + end.x * scale1, a.y * scale0 + end.y * scale1,
                                a.z * scale0 + end.z * scale1, a.w * scale0 + end.w * scale1 );
    }
}
