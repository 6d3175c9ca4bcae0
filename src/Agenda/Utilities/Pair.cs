namespace Agenda.Utilities
{
    /// <summary>
    /// Two values kept together, as First and Second.
    /// </summary>
    public class Pair<T1, T2>
    {
        public T1 First { get; set; }
        public T2 Second { get; set; }
    }
}
