// Stand-in for the grid library (C1.Win.C1FlexGrid): only the enums the extension names.
using System;

namespace C1.Win.C1FlexGrid
{
    public enum VisualStyle
    {
        Custom, System, Light, Dark
    }

    [Flags]
    public enum SortFlags
    {
        None = 0,
        Ascending = 1,
        Descending = 2
    }
}
