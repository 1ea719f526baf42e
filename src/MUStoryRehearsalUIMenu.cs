/// <summary>
/// Rehearsal variant of MUStoryRegularUIMenu with no members of its own.
/// </summary>
public class MUStoryRehearsalUIMenu : MUStoryRegularUIMenu
{
}
