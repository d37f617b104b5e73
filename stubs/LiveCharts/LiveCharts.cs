// Stands in for the LiveCharts chart library, which NuGet does not serve here.
// PageDashboard only names these two types: ChartPoint as the parameter type of an
// empty event handler and SeriesCollection as a property type that is never instantiated.
namespace LiveCharts
{
    public class ChartPoint
    {
    }

    public class SeriesCollection
    {
    }
}
