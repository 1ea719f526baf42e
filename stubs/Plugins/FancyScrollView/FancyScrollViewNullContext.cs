/// <summary>
/// Context をもたない ScrollView 用の空の Context
/// </summary>
public sealed class FancyScrollViewNullContext
{

}
