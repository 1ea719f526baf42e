/*
 * Holds one string, Message, as the data for a single Example02 cell.
 */
namespace FancyScrollViewExamples
{
    public class Example02CellDto
    {
        public string Message;
    }
}
