/*
 * Lists the three periods an agenda view can show; the agenda context menu switches among them.
 */
namespace C1.Win.C1Schedule
{
    public enum AgendaViewType
    {
        Today = 0,
        Week = 1,
        DateRange = 2
    }
}
