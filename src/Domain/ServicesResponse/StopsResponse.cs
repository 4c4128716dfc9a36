namespace TelbeLor.Domain.ServicesResponse
{
    /// <summary>
    /// A stop of a route, or a marker in front of one (StopPositionString).
    /// </summary>
    public class StopsResponse
    {
        public string Name { get; set; }

        public string StopPositionString { get; set; }
    }
}
