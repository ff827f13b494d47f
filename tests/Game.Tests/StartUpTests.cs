// Start-up tests: the first start's data copy and feeds, the second start's merge, and a start with the server down.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static Steps;

public class StartUpTests
{
	static string Saved(string file) => Path.Combine(Application.persistentDataPath, file);

	// The first start copies the data files, fetches the three feeds, starts the polls and lands in the Hub.
	[Fact]
	public void FirstStartCopiesTheDataFetchesTheFeedsAndLandsInTheHub() => Play.Run(() =>
	{
		Steps.ToHub();
		Assert.Equal(new[] { "Permission", "Swipe", "Hub" }, Steps.Visited);
		string[] shipped = Directory.GetFiles(Application.streamingAssetsPath).Select(Path.GetFileName).Where(f => !f.EndsWith(".zip")).ToArray();
		Assert.Equal(49, shipped.Length);
		Assert.All(shipped, f => Assert.Equal(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, f)), File.ReadAllBytes(Saved(f))));
		Assert.Contains("CharactersList", File.ReadAllText(Saved("Bios_En.JSON")));
		Assert.Contains("BulletinBoard", File.ReadAllText(Saved("BulletinInfoEn.JSON")));
		Assert.True(new FileInfo(Saved("Videos.JSON")).Length > 0);
		Assert.True(File.Exists(Saved("PollCache.JSON")));
		Assert.Contains(Steps.Log, l => l.Contains("API KEY received"));
		Assert.Equal("En", LocalizationManager.Instance.GetCurrentLanguage());
		Assert.Contains("HotSpot_Videos [button]", Session.Show());
		Assert.Equal("200", Label("Canvas/Charms-TopLayer/CharmsText"));
	});

	// A second start merges the shipped catalogue into the saved one (Temp_ files): new items come in, the player's changes stay;
	// the saved character list is replaced by the shipped one.
	[Fact]
	public void SecondStartMergesTheShippedDataIntoTheSavedData()
	{
		string home = Play.NewHome();
		Play.Run(() =>
		{
			Steps.ToHub();
			JsonNode saved = JsonNode.Parse(File.ReadAllText(Saved("DressUpData.JSON")));
			JsonArray items = saved["DressUpCollection"].AsArray();
			items.Remove(items.Single(i => (int)i["ID"] == 219));
			items.Single(i => (int)i["ID"] == 2)["CharmsCost"] = 0;
			File.WriteAllText(Saved("DressUpData.JSON"), saved.ToJsonString());
			File.WriteAllText(Saved("CharacterData.JSON"), "{\"CharacterArray\":[]}");
		}, home);
		Play.Run(() =>
		{
			Steps.ToHub();
			JsonArray items = JsonNode.Parse(File.ReadAllText(Saved("DressUpData.JSON")))["DressUpCollection"].AsArray();
			Assert.Equal(20, items.Count);
			Assert.Single(items, i => (int)i["ID"] == 219);
			Assert.Equal(0, (int)items.Single(i => (int)i["ID"] == 2)["CharmsCost"]);
			Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "Temp_*"));
			Assert.Equal(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "CharacterData.JSON")), File.ReadAllBytes(Saved("CharacterData.JSON")));
		}, home);
	}

	// With the server down the feeds are skipped and the start still reaches the Hub on the shipped data.
	[Fact]
	public void ServerDownStillReachesTheHub() => Play.Run(() =>
	{
		Steps.ToHub();
		Assert.True(File.Exists(Saved("PuzzlePacks_11.JSON")));
		Assert.False(File.Exists(Saved("Bios_En.JSON")) || File.Exists(Saved("BulletinInfoEn.JSON")) || File.Exists(Saved("Videos.JSON")));
		Assert.Contains("[Log] No intenet connectivity", Steps.Log);
	}, serverUp: false);
}
