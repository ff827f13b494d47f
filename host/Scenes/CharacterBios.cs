// Character bios: the yearbook pages (YearPagePopulator fills Royal/Rebel with BiosCharacter cards), the book that flips
// between panels (StateManager, its animator calls CallPageFlipAnimEnd), the scrapbook (ScrapBookTransitions: trading card,
// About Me, movie ticket), the card and About Me previews, the photo gallery (PhotoTransitions, BiosPhoto) and the charms HUD.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the CharacterBios scene and the BiosCharacter and BiosPhoto prefabs from Build helpers.
/// Make lays out the canvas, the book, the two yearbook pages, the scrapbook, the card and About Me
/// previews and the gallery. It then links components to each other by field name: StateManager
/// gets the pages and panels, ScrapBookTransitions gets the previews and the book, and
/// PageFlipTransitions gets both of these only after they exist. Buttons take method groups of
/// these components, so each component is added before any button that calls it. Page and Texts
/// build the shapes that repeat.
/// </summary>
static class CharacterBiosScene
{
	[Scene("CharacterBios")]
	static void Make()
	{
		Transform canvas = Build.Canvas();
		canvas.gameObject.Add<LoadingSlideOut>();
		// flip is added first so the page buttons below can use its methods; its MainBook and
		// ScrapBook fields stay empty until state and sb are set on it further down.
		PageFlipTransitions flip = canvas.gameObject.Add<PageFlipTransitions>();
		GameObject book = Build.Go("Book", canvas);
		Build.Go("PageFlipAnim", book.transform, 0, 0, false);
		// Both clips, forward and reverse, call CallPageFlipAnimEnd one second in; the Animator is
		// on Book, the same object that later gets StateManager.
		Build.Animator(book, ("pageflip", 1f, "CallPageFlipAnimEnd"), ("pageflip_reverse", 1f, "CallPageFlipAnimEnd"));
		Build.Go<ParticleSystem>("PageFlip", canvas);

		// YearOne starts visible and YearTwo hidden; YearOne gets the back button and Next, and
		// YearTwo gets a Logo that flips back to YearOne.
		Transform one = Page(canvas, "YearOne", true), two = Page(canvas, "YearTwo", false);
		Common.Back(one);
		Build.Button("Next", one, flip.YearOne2YearTwo);
		Build.Button("Logo", two, flip.YearTwo2YearOne);

		Transform card = Build.Go("CardPanel", canvas, 0, 0, false).transform;
		Transform about = Build.Go("AboutMePanel", canvas, 0, 0, false).transform;
		Transform gallery = Build.Image("PhotoGallery", canvas, null, 0, 0, false).transform;
		Transform scrap = Build.Image("ScrapMain", canvas, null, 0, 0, false).transform;
		// StateManager is placed on book so the book's animation events reach it; it holds the
		// four panels it switches between.
		StateManager state = book.Add<StateManager>("YearBookPageOne", one, "YearBookPageTwo", two, "ScrapBookMain", scrap, "PhotoGalleryPanel", gallery, "FadeTime", 0.3f);
		ScrapBookTransitions sb = scrap.gameObject.Add<ScrapBookTransitions>("TradingCardPreview", card, "AboutMePreview", about, "PhotoGallery", gallery, "MainBook", book.transform);
		Build.Set(flip, "MainBook", state);
		Build.Set(flip, "ScrapBook", sb);
		canvas.gameObject.Add<YearPagePopulator>("YearPageOne", one, "YearPageTwo", two);

		Build.Button("Logo", scrap, flip.ScrapMain2YearPage);
		Build.Button("Photos", scrap, flip.ScrapMain2Photo);
		Build.Button("Movie", scrap, sb.OnClickMoveTicket);
		Texts(Build.Button("TradingCard_Front", scrap, sb.ShowCardPreview).transform, "Name", "Description");
		// AboutMe uses the persistent-listener overload to call HandleAboutMePreview with true,
		// and the Close button in the About Me panel calls the same method with false, so one
		// method both opens and closes the preview.
		Transform paper = Build.Button("AboutMe", scrap, sb, "HandleAboutMePreview", true).transform;
		Build.Image("Portrait", paper);
		Build.Image("Title", paper);
		Build.Button("Videos", scrap, sb.OnClickCharacterVideos);

		Transform c = Build.Button("Card", card, sb.FlipCard).transform;
		Texts(Build.Image("Card_front", c).transform, "Name", "Description");
		// Both back layers start turned 90 degrees about y, so they are edge-on and only the front
		// shows at first.
		Build.Image("Card_back_bg", c).transform.localEulerAngles = new Vector3(0, 90, 0);
		Transform back = Build.Image("Card_back_fg", c).transform;
		back.localEulerAngles = new Vector3(0, 90, 0);
		Texts(back, "Name", "Birthday", "Sign", "Personality", "Food", "Quote");
		Texts(Build.Image("Banner", back).transform, "BannerText");
		Build.Button("Close", card, sb.CloseCardPreview);

		Transform content = Build.Go("Content", Build.Go("Scroll", about).transform).transform;
		// Each inner array is one row of texts, and row i becomes object "Line" + i; for example,
		// lines[1] gives Line1 holding ParentsStory_txt and RoomMate_txt.
		string[][] lines = { new[] { "Name", "Description" }, new[] { "ParentsStory_txt", "RoomMate_txt" }, new[] { "HeartDesire_txt" },
			new[] { "MagicTouch_txt" }, new[] { "RomanceStatus_txt" }, new[] { "CurseMoments_txt" }, new[] { "FavSubject_txt" },
			new[] { "LeastFavSubject_txt" }, new[] { "BestFriend_txt" } };
		for (int i = 0; i < lines.Length; i++)
			Texts(Build.Go("Line" + i, content).transform, lines[i]);
		Build.Go("Effects", content, 0, 400, false);
		Build.Button("Close", about, sb, "HandleAboutMePreview", false);

		// PhotoTransitions shares the same StateManager as flip; Overlay starts hidden and closes
		// a photo preview when tapped.
		PhotoTransitions photos = gallery.gameObject.Add<PhotoTransitions>("MainBook", state);
		Build.Button("Logo", gallery, flip.Photo2ScrapMain);
		Build.Go<GridLayoutGroup>("Grid-Left", gallery, -500);
		Build.Go<GridLayoutGroup>("Grid-Right", gallery, 500);
		Build.Button("Overlay", gallery, photos.ClosePhotoPreview, 0, 0, false);
		Common.CommonPanel(canvas);
	}

	static Transform Page(Transform canvas, string name, bool active)
	{
		// Each page is an Image with a Royal grid at x -500 and a Rebel grid at x 500;
		// YearPagePopulator receives both pages.
		Transform page = Build.Image(name, canvas, null, 0, 0, active).transform;
		Build.Go<GridLayoutGroup>("Royal", page, -500);
		Build.Go<GridLayoutGroup>("Rebel", page, 500);
		return page;
	}

	/// <summary>
	/// Adds one empty Text per name under parent, in the given order; an empty list adds nothing.
	/// </summary>
	static void Texts(Transform parent, params string[] names)
	{
		foreach (string name in names)
			Build.Text(name, parent);
	}

	// A yearbook card: its thumbnail shows "Loading" until CharacterInfo loads the downloaded picture.
	[Prefab("BiosCharacter")]
	static GameObject Character()
	{
		Button b = Build.Button("BiosCharacter", null);
		Build.Image("Image", Build.Go("Frame", b.transform).transform, "Loading");
		Build.Text("Text", Build.Go("NamePlate", b.transform).transform);
		b.gameObject.Add<CharacterInfo>();
		return b.gameObject;
	}

	// A gallery photo: the picture in Mask/Image ("LoadingPhoto" until PhotoInfo loads it), then two corner pins.
	[Prefab("BiosPhoto")]
	static GameObject Photo()
	{
		Button b = Build.Button("BiosPhoto", null);
		b.gameObject.AddComponent<LayoutElement>();
		// The Mask clips the picture to its own object; the pins are added afterwards, and later
		// UI siblings draw on top, so they sit over the photo.
		Build.Image("Image", Build.Go<Mask>("Mask", b.transform).transform, "LoadingPhoto");
		Build.Image("Pin1", b.transform);
		Build.Image("Pin2", b.transform);
		b.gameObject.Add<PhotoInfo>();
		return b.gameObject;
	}
}
