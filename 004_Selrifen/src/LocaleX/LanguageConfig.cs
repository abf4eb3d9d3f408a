/*
 * Fixed locale defaults plus helpers over the DistributionRegion and Language enums. The region
 * and languages properties return the names of the China and zh constants, and both Type
 * properties return 0. GetSupportDefaultLan maps a region to its default language, and the two
 * Get*Enums methods list enum names indexed by value.
 */
namespace LocaleX {
    public static class LanguageConfig {
        public const DistributionRegion DefaultRegion = DistributionRegion.China;
        public const Language DefaultLanguage = Language.zh;

        public static string region {
            get { return DefaultRegion.ToString(); }
        }

        public static string languages {
            get { return DefaultLanguage.ToString(); }
        }

        public static int regionType {
            get { return 0; }
        }

        public static int languagesType {
            get { return 0; }
        }

        /// <summary>
        /// 获取每个区域对应的默认语言
        /// </summary>
        /// <param name="region"></param>
        public static Language GetSupportDefaultLan(DistributionRegion region) {
            // Any region not listed, including Max_Region, falls through to zh.
            switch (region) {
                case DistributionRegion.China:
                    return Language.zh;
                case DistributionRegion.Taiwan:
                    return Language.zh_TW;
                case DistributionRegion.USA:
                    return Language.en;
                case DistributionRegion.Thailand:
                    return Language.th;
                case DistributionRegion.Russian:
                    return Language.ru;
                case DistributionRegion.Korea:
                    return Language.ko;
                case DistributionRegion.Japan:
                    return Language.ja;
                case DistributionRegion.Vietnam:
                    return Language.vi;
                case DistributionRegion.HongKong:
                    return Language.en_HK;
            }
            return Language.zh;
        }

        /// <summary>
        /// 获取所有分区
        /// </summary>
        /// <returns></returns>
        public static string[] GetDistributionEnums() {
            // Each integer from China up to one below Max_Region is written into the slot equal to
            // its value. A value with no enum name comes out as its number text, and any slot
            // below China's value stays null.
            string[] emus = new string[(int) DistributionRegion.Max_Region];
            var region = DistributionRegion.China;
            while (region < DistributionRegion.Max_Region) {
                emus[(int) region] = region.ToString();
                region = region + 1;
            }

            return emus;
        }

        /// <summary>
        /// 获取所有语言
        /// </summary>
        /// <returns></returns>
        public static string[] GetLanguageEnums() {
            // Same walk over Language, from zh up to one below Max_Language, storing each name at
            // the index equal to its value.
            string[] emus = new string[(int) Language.Max_Language];
            var region = Language.zh;
            while (region < Language.Max_Language) {
                emus[(int) region] = region.ToString();
                region = region + 1;
            }

            return emus;
        }
    }
}
