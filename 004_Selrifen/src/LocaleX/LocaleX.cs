using UnityEngine;

// 发行区域
namespace LocaleX
{
    //游戏支持语言
    public enum Language
    {
        /// <summary>
        /// With undefine at -1, zh stays 0 and _count equals the 13 real languages.
        /// </summary>
        undefine = -1,
        zh,         //简体中文
        zh_TW,      //繁体中文
        en,         //英文(美国)
        th,         //泰文
        ru,         //俄文
        vi,         //越南文
        ja,         //日文
        en_150,     //英文
        en_HK,       //香港英文
        ko,         //韩文
        id,         //印尼文
        brand,      //品牌文
        ca,         //老挝文
        _count,
        Max_Language = _count,
    }

    public enum DistributionRegion
    {
        China = 0,  //中国
        Taiwan,     //台湾
        USA,        //美国
        Thailand,   //泰国
        Russian,    //俄罗斯
        Korea,      //韩国
        Japan,      //日本
        SG_MY_TH,     //新马泰
        Vietnam,    //越南
        Brand,      //品牌
        HongKong,
        /// <summary>
        /// _Count is 11, the number of regions. New regions go before it.
        /// </summary>
        _Count,
        Max_Region = _Count,
    }
}
