using TanksMP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapChoiceTests
{
	[Fact]
	public void MapChoiceWrapsAroundBothEnds()
	{
		EngineHost.Reset();
		UIMain ui = null;
		EngineHost.Build(() =>
		{
			ui = new GameObject("UIMain").AddComponent<UIMain>();
			ui.mapDatas = new[] { new MapData { mapName = "도시" }, new MapData { mapName = "사막" }, new MapData { mapName = "설원" } };
			ui.mapImage = new GameObject("MapImage").AddComponent<Image>();
			ui.mapNameText = new GameObject("MapName").AddComponent<Text>();
		});
		ui.ChangeMapButtonPressed(-1);
		Assert.Equal(2, ui.selectedMapNumber);
		Assert.Equal("설원", ui.mapNameText.text);
		ui.ChangeMapButtonPressed(1);
		Assert.Equal(0, ui.selectedMapNumber);
		Assert.Equal("도시", ui.mapNameText.text);
	}
}
