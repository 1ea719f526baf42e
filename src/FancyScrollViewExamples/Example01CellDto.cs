/*
 * Holds the text that one Example01 cell shows in its message label.
 */
namespace FancyScrollViewExamples
{
    public class Example01CellDto
    {
        public string Message;
    }
}
