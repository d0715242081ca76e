using LanviTia.CommonData.Attributes;

namespace LanviTia.RecordBoardGenerator.Enums
{
    /// <summary>
    /// None is 0, so it is the value of any unset field.
    /// </summary>
    public enum LayoutStyle
    {
        [DisplayExclusion]
        None,
        PureGrid, // Like HyTek just puts them on a list and auto scales the font to get them all to fit
        StackedGrid, // Like PureGrid, but items are stacked to minimize page count
        CardsHorizFirst, // Like Baseball cards, you have one (or a few) records per page
        CardsVertFirst,
    }
}
