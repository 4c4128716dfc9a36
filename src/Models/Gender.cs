/*
 * A gender option whose string form is its Name.
 */
namespace TelbeLor.Models
{
    public class Gender
    {
        public string Name { get; set; }

        public override string ToString() => Name;
    }
}
