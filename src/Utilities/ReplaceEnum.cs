/*
 * Names the affiliate-specific values; apart from Buy and ProductPageU, each name comes as a T and
 * U pair.
 */
namespace AppTransUI.Utilities
{
    /// <summary>
    /// 分销渠道可替换的文本和链接
    /// </summary>
    public enum ReplaceEnum
    {
        Buy,
        GuideT,
        GuideU,
        ContactT,
        ContactU,
        HomePageT,
        HomePageU,
        SupportT,
        SupportU,
        ProductPageU
    }
}
