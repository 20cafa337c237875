// The host's part: the engine's scenes and frame loop come with the start (issue 3).
static class Program
{
	static void Main() { }
}
