using Prism.Events;

namespace TelbeLor.Helpers
{
    /// <summary>
    /// Carries the customer's points balance to the pages that show it.
    /// </summary>
    public class GetPointsEvent : PubSubEvent<double>
    {
    }
}
