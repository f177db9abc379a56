/*
 * Shows a black full-screen page, and on its first update loads the game atlas, font, saved stats,
 * achievements and audio settings, then records version keys in PlayerPrefs, attaches the message
 * bar to the transition stage and asks the main object to switch to the game page.
 */
using UnityEngine;

public class LoadingPage : Page
{
	private const string _key_first_version_played = "First_version_played";

	private const string _key_last_version_played = "Last_version_played";

	private float _time;

	private bool _loaded;

	public LoadingPage()
		: base(PageTypes.LoadingPage)
	{
		FSprite background = new FSprite(Futile.whiteElement)
		{
			color = new Color(0f, 0f, 0f),
			width = Futile.screen.width,
			height = Futile.screen.height
		};
		AddChild(background);
		FSpacer spacer = new FSpacer(FSpacerType.Horizontal, false);
		spacer.spacing = Defines.GUI_SPACING * 4f;
		spacer.UpdatePositions();
		AddChild(spacer);
	}

	public override void Destroy()
	{
		Futile.atlasManager.UnloadAtlas("Atlases/Loading");
		base.Destroy();
	}

	private void LoadResources()
	{
		TextManager.GetInstance();
		Futile.atlasManager.LoadAtlas("Atlases/Game");
		Futile.atlasManager.GetAtlasWithName("Atlases/Game").texture.filterMode = FilterMode.Point;
		FTextParams textParams = new FTextParams();
		Futile.atlasManager.LoadFont("Font", "Font", "Atlases/Font", 0f, 0f, textParams);
		Stats.instance.Load();
		LocalAchievements.instance.Load();
		SoundPlayer.instance.SetVolume("Sound FXs", Settings.instance.soundFxOn ? 1f : 0f);
		AudioController.EnableMusic(Settings.instance.musicOn);
		int lastVersionPlayed = 0;
		// A missing key leaves the value at 0, so a store with no recorded version is compared as
		// version 0 in the reset check below.
		if (PlayerPrefs.HasKey(_key_last_version_played))
		{
			lastVersionPlayed = PlayerPrefs.GetInt(_key_last_version_played);
		}
		if (lastVersionPlayed < Defines.DELETE_BEFORE_VERSION)
		{
			Debug.Log("Data was saved with an older version, starting with a clean slate.");
			Stats.instance.Reset();
			Stats.instance.Save();
			Settings.instance.Reset();
			Settings.instance.Save();
		}
		// Written after the check so the next launch compares against this build; the
		// first-version key is only set when absent, so it keeps the earliest version recorded.
		PlayerPrefs.SetInt(_key_last_version_played, Defines.VERSION);
		if (!PlayerPrefs.HasKey(_key_first_version_played))
		{
			PlayerPrefs.SetInt(_key_first_version_played, Defines.VERSION);
		}
		PlayerPrefs.Save();
		_loaded = true;
	}

	public override void HandleUpdate()
	{
		// Loading runs in the update rather than the constructor; GoToPage is then requested on
		// every update this page receives.
		if (!_loaded)
		{
			LoadResources();
			JumpCarMain.stageTransition.AddChild(MessageBar.instance);
		}
		JumpCarMain.instance.GoToPage(PageTypes.GamePage);
	}
}
