// Stand-in for Doozy UI Manager: only its namespaces are imported by the game, so each holds one empty type.
namespace Doozy.Engine.UI
{
	public sealed class UIView
	{
	}
}

namespace Doozy.Engine.Progress
{
	public sealed class Progressor
	{
	}
}
