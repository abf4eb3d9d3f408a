/*
 * Fixed generational timing policy: generation gen lives for 60000 × gen ms. For example, gen 2
 * advances once lived exceeds 120000, and is collectable once more than 120000 ms have passed
 * since last.
 */
using System;

namespace Common
{
	public class GcGenerationStrategy : IGcGenerationStrategy 
	{

        public const int GENERATION_LIFE_TIME = 60000;//60秒

        public const int MAX_GENERATION_INDEX = 32;


        public static  int Now()
        {
            return Utils.GetSystemTicksMS();
        }

		public int GetMaxGenerationCount() 
		{
			return MAX_GENERATION_INDEX;
		}

		public int GetGenerationLifeTime() 
		{
			return GENERATION_LIFE_TIME;
		}
		
		public bool NextGeneration(int gen, int lived) 
		{
			return lived > GENERATION_LIFE_TIME * gen;
		}
		
		public bool Collectable(int gen, int last) 
		{
            return Math.Abs(Now() - last) > GENERATION_LIFE_TIME * gen;
		}

        public static GcGenerationStrategy sharedInstance = new GcGenerationStrategy();
	}
}
