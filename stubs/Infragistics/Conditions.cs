// Plain stand-in for the Infragistics WPF data grid, which can't be had here.
namespace Infragistics.Windows.Controls
{
    /// <summary>
    /// A condition of a record filter: tells whether a record's value passes.
    /// </summary>
    public interface ICondition
    {
        bool IsMatch(object value);
    }

    /// <summary>
    /// Passes the values equal to the one it is made with; the grid's filter menu uses it.
    /// </summary>
    public class EqualCondition : ICondition
    {
        private readonly object value;

        public EqualCondition(object value)
        {
            this.value = value;
        }

        public bool IsMatch(object value)
        {
            return Equals(this.value, value);
        }
    }
}
