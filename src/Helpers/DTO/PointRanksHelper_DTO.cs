namespace TelbeLor.Helpers.DTO
{
    /// <summary>
    /// A points rank: the points needed, as text, and what they are worth.
    /// </summary>
    public class PointRanksHelper_DTO
    {
        public string Points { get; set; }

        public string PointsValue { get; set; }
    }
}
