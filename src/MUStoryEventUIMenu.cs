/// <summary>
/// Event-story menu that reuses MUStoryRegularUIMenu unchanged, adding no members.
/// </summary>
public class MUStoryEventUIMenu : MUStoryRegularUIMenu
{
}
