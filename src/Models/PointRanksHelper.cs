namespace TelbeLor.Models
{
    /// <summary>
    /// A points rank as the customer card shows it, highlighted when the balance reaches it.
    /// </summary>
    public class PointRanksHelper
    {
        public string Points { get; set; }

        public string PointsValue { get; set; }

        public bool IsHighlighted { get; set; }
    }
}
