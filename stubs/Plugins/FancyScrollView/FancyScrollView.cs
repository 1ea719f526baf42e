/// <summary>
/// Context をもたない FancyScrollView
/// </summary>
public class FancyScrollView<TData> : FancyScrollView<TData, FancyScrollViewNullContext>
{
}
