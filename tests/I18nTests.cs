/*
 * Checks the localisation layer: keys point at tags, tags hold translated text, and labels draw
 * that text with the key's case, size, spacing, offset and prefix/suffix layout. Tests put entries
 * into the keys or tags cache with CacheKeysFile or CacheTagsFile before adding an
 * I18nMonoBehaviour or a label. Tests that cache nothing use the bundled entries, such as the
 * Scores.Points tag, whose text is Points. Later tests cover the JSON and tag-text parsers,
 * cache-over-bundle merging, the saved language, font swapping, authoring that writes files, and
 * the first-run language popup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class I18nTests : EngineTest
{
	private static readonly I18nLanguage s_English = new I18nLanguage("English", "en_US");

	/// <summary>
	/// Makes a label of type T at local position (10, 20, 0) and lets the caller set its key or
	/// parts inside the build. It then steps once before returning, because callers read the
	/// label's text, scale and position right away.
	/// </summary>
	private static T MakeLabel<T>(Action<T> a_Setup) where T : I18nBaseText
	{
		T l_Label = null;
		EngineHost.Build(() =>
		{
			GameObject l_Object = new GameObject("Label");
			l_Object.transform.localPosition = new Vector3(10, 20, 0);
			l_Label = l_Object.AddComponent<T>();
			a_Setup(l_Label);
		});
		EngineHost.Step();
		return l_Label;
	}

	/// <summary>
	/// Wraps key objects in the keys-file shape with an English en_US header; with no arguments the
	/// keys array is empty.
	/// </summary>
	private static string KeysJSON(params string[] a_Keys)
	{
		return "{\"language\":{\"language\":\"English\",\"locale\":\"en_US\"},\"keys\":[" + string.Join(",", a_Keys) + "]}";
	}

	[Fact]
	public void LabelShowsItsKeysTagInTheKeysCaseSizeSpacingAndOffset()
	{
		I18nManager.CacheKeysFile(s_English, KeysJSON(
			"{\"keyName\":\"Scores.Points\",\"tagName\":\"Scores.Points\",\"textCase\":\"UpperCase\",\"characterSize\":2.5,"
			+ "\"characterSpacing\":1.5,\"lineSpacing\":3.5,\"xOffset\":5.5,\"yOffset\":-2.5}"));
		// Added after caching, so the cached key is in place when the label looks it up.
		new GameObject("I18n").AddComponent<I18nMonoBehaviour>();

		I18nUILabel l_Label = MakeLabel<I18nUILabel>(l => l.m_I18nKeyName = "Scores.Points");

		// The tag text Points becomes POINTS through the key's UpperCase text case.
		Assert.Equal("POINTS", l_Label.Label.text);
		// A character size of 2.5 scales x and y; z stays 1.
		Assert.Equal(new Vector3(2.5f, 2.5f, 1), l_Label.transform.localScale);
		Assert.Equal(1.5f, l_Label.Label.characterSpacing);
		Assert.Equal(3.5f, l_Label.Label.lineSpacing);
		// Offsets add to the MakeLabel position: 10 + 5.5 = 15.5 and 20 + (-2.5) = 17.5.
		Assert.Equal(new Vector3(15.5f, 17.5f, 0), l_Label.transform.localPosition);
	}

	[Fact]
	public void MissingKeyOrTagShowsItsMarker()
	{
		I18nManager.CacheKeysFile(s_English, KeysJSON("{\"keyName\":\"Broken\",\"tagName\":\"No.Such.Tag\"}"));
		new GameObject("I18n").AddComponent<I18nMonoBehaviour>();

		// An unknown key name gives the null-key marker; a known key with an unknown tag gives the
		// null-tag marker.
		Assert.Equal("I18N_NULL_KEY", MakeLabel<I18nUILabel>(l => l.m_I18nKeyName = "No.Such.Key").Label.text);
		I18nUILabel l_Broken = MakeLabel<I18nUILabel>(l => l.m_I18nKeyName = "Broken");
		Assert.Equal("I18N_NULL_TAG", l_Broken.Label.text);
		// The Broken key's JSON has no characterSize, and the key reports 1.0.
		Assert.Equal(1.0f, l_Broken.GetKey().m_CharacterSize);
	}

	[Fact]
	public void CompositeLabelJoinsTagsTextsAndValue()
	{
		I18nUILabelPrefixSuffix l_Label = MakeLabel<I18nUILabelPrefixSuffix>(l =>
		{
			l.m_I18nKeyName = "Scores.Points";
			l.m_PrefixTagName = "Player";
			l.m_SuffixTagName = "Scores.Points";
			l.m_ShowPrefixText = true;
			l.m_PrefixText = ": ";
			l.m_ShowSuffixText = true;
			l.m_SuffixText = " ";
		});
		l_Label.IntValue = 12345;
		// Parts join as prefix tag, prefix text, value, suffix text, suffix tag: "Player" + ": " +
		// "12,345" + " " + "Points". The value gains thousands separators, yet IntValue still
		// returns the plain number.
		Assert.Equal("Player: 12,345 Points", l_Label.Label.text);
		Assert.Equal(12345, l_Label.IntValue);
	}

	[Theory]
	[InlineData(PrefixSuffixOrder.CentrePrefixSuffix, "C<P>S")]
	[InlineData(PrefixSuffixOrder.CentreSuffixPrefix, "C<S>P")]
	[InlineData(PrefixSuffixOrder.PrefixCentreSuffix, "P<C>S")]
	[InlineData(PrefixSuffixOrder.PrefixSuffixCentre, "P<S>C")]
	[InlineData(PrefixSuffixOrder.SuffixCentrePrefix, "S<C>P")]
	[InlineData(PrefixSuffixOrder.SuffixPrefixCentre, "S<P>C")]
	public void CompositeOrderFollowsTheKey(PrefixSuffixOrder a_Order, string a_Expected)
	{
		I18nUILabelPrefixSuffix l_Label = MakeLabel<I18nUILabelPrefixSuffix>(l =>
		{
			l.m_ShowPrefixText = l.m_ShowSuffixText = true;
			l.m_PrefixText = "<";
			l.m_SuffixText = ">";
		});
		l_Label.SetI18nPrefixTag(new I18nTag("P", "P", "English", "en_US"), false);
		l_Label.SetI18nSuffixTag(new I18nTag("S", "S", "English", "en_US"), false);
		// Only the key's ordering changes between cases.
		l_Label.SetI18nKey(new I18nKey { m_PrefixSuffixOrdering = a_Order }, false);
		l_Label.Text = "C";
		// "<" always falls between the first and second parts and ">" between the second and
		// third, whatever parts the ordering puts there, as in "S<C>P".
		Assert.Equal(a_Expected, l_Label.Label.text);
	}

	[Fact]
	public void LookupsFindKeysTagsAndText()
	{
		Assert.Equal("Point", I18nManager.GetTranslatedString("Scores.Point"));
		Assert.Equal("MAIN MENU", I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.MainMenu", TextCase.UpperCase));
		Assert.Equal("Scores.Point", I18nManager.GetI18nKey("Scores.Point").m_TagName);
		Assert.Equal("Me", I18nManager.GetI18nTag("Me").m_Text);
		// An unknown name gives the null-tag marker and a null key gives the null-key marker;
		// neither throws.
		Assert.Equal("I18N_NULL_TAG", I18nManager.GetTranslatedString("Nope"));
		Assert.Equal("I18N_NULL_KEY", I18nManager.GetTranslatedString((I18nKey)null));
	}

	[Fact]
	public void JSONReadsBackAsTypedArraysIntsAndDoubles()
	{
		string l_JSON = I18nManager.SerializeJSONString(new Dictionary<string, object>
		{
			{ "keys", new[] { new I18nKey { m_KeyName = "A" }.ToJSON() } }, { "ints", new[] { 1, 2 } }, { "mixed", new object[] { 1, "x" } },
			{ "whole", 3 }, { "big", 5000000000L }, { "half", 0.5 },
		}, true);
		Dictionary<string, object> l_Read = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(l_JSON);
		// Arrays of one element type come back as typed arrays and the mixed one as object[]. 3
		// stays int, 5000000000 is above int.MaxValue and becomes long, and 0.5 is a double.
		Assert.IsType<Dictionary<string, object>[]>(l_Read["keys"]);
		Assert.IsType<int[]>(l_Read["ints"]);
		Assert.IsType<object[]>(l_Read["mixed"]);
		Assert.IsType<int>(l_Read["whole"]);
		Assert.IsType<long>(l_Read["big"]);
		Assert.IsType<double>(l_Read["half"]);
		Assert.Equal("A", new I18nKey(((Dictionary<string, object>[])l_Read["keys"])[0], s_English).m_KeyName);
	}

	[Fact]
	public void StringForCaseConvertsEachCase()
	{
		Assert.Equal("HELLO WORLD", I18nManager.StringForCase("hello World", TextCase.UpperCase));
		Assert.Equal("hello world", I18nManager.StringForCase("hello World", TextCase.LowerCase));
		// CamelCase capitalises each word, None returns the input as it is, and null gives null.
		Assert.Equal("Hello World", I18nManager.StringForCase("hello world", TextCase.CamelCase));
		Assert.Equal("hello World", I18nManager.StringForCase("hello World", TextCase.None));
		Assert.Null(I18nManager.StringForCase(null, TextCase.UpperCase));
	}

	[Fact]
	public void TagTextParsesContinuationLinesAndEquals()
	{
		// The middle line has no '=', so it continues tag A after a newline. _EQ_ turns into '=',
		// and in "B=x=y" the second '=' is dropped, which leaves "xy".
		List<I18nTag> l_Tags = I18nManager.ParseTagsFromTextString("A=1_EQ_2\nsecond line\nB=x=y", s_English);
		Assert.Equal(new[] { "A", "B" }, l_Tags.Select(t => t.m_TagName));
		Assert.Equal("1=2\nsecond line", l_Tags[0].m_Text);
		Assert.Equal("xy", l_Tags[1].m_Text);
	}

	[Fact]
	public void CacheWinsAndCacheOnlyEntriesAreKept()
	{
		I18nManager.CacheTagsFile(s_English, "Scores.Point=Pt\nCache.Only=Extra");
		List<I18nTag> l_Tags = I18nManager.LoadTags(s_English, true);
		// With the cache flag on, the cached Pt wins, the cache-only tag is kept and untouched
		// bundled tags stay as they were. With the flag off, the bundled Point comes back.
		Assert.Equal("Pt", l_Tags.First(t => t.m_TagName == "Scores.Point").m_Text);
		Assert.Equal("Extra", l_Tags.First(t => t.m_TagName == "Cache.Only").m_Text);
		Assert.Equal("Points", l_Tags.First(t => t.m_TagName == "Scores.Points").m_Text);
		Assert.Equal("Point", I18nManager.LoadTags(s_English, false).First(t => t.m_TagName == "Scores.Point").m_Text);

		// Keys merge the same way: the cached Me key now points at Player, and the cache-only New
		// key is added.
		I18nManager.CacheKeysFile(s_English, KeysJSON("{\"keyName\":\"Me\",\"tagName\":\"Player\"}", "{\"keyName\":\"New\",\"tagName\":\"Me\"}"));
		List<I18nKey> l_Keys = I18nManager.LoadKeys(s_English, true);
		Assert.Equal("Player", l_Keys.First(k => k.m_KeyName == "Me").m_TagName);
		Assert.Contains(l_Keys, k => k.m_KeyName == "New");
	}

	[Fact]
	public void LanguageIsSavedTakenByTheLiveBehaviourAndReloadsLabels()
	{
		Assert.Equal(s_English, I18nManager.StaticLanguage);
		I18nLanguage l_German = new I18nLanguage("German", "de_DE");
		// Setting the language saves it, and a behaviour added afterwards picks up German.
		I18nManager.StaticLanguage = l_German;
		Assert.True(I18nManager.HasLanguageSavedToPlayerPrefs);

		I18nMonoBehaviour l_Live = new GameObject("I18n").AddComponent<I18nMonoBehaviour>();
		Assert.Equal(l_German, l_Live.m_Language);
		I18nManager.StaticLanguage = s_English;
		Assert.Equal(s_English, l_Live.m_Language);

		I18nUILabel l_Label = MakeLabel<I18nUILabel>(l => l.m_I18nKeyName = "Me");
		// The label is inactive during the reload, and the assertion shows it is still updated.
		l_Label.gameObject.SetActive(false);
		I18nManager.CacheTagsFile(s_English, "Me=Myself");
		I18nManager.LoadKeysAndTagsForLanguage(s_English, true, true);
		I18nManager.ReloadStringsEvent();
		Assert.Equal("Myself", l_Label.Label.text);
	}

	[Fact]
	public void FontSwapperPicksTheLanguagesFont()
	{
		UIFont l_Base = new GameObject("Base").AddComponent<UIFont>();
		UIFont l_English = new GameObject("En").AddComponent<UIFont>();
		UIFont l_German = new GameObject("De").AddComponent<UIFont>();
		EngineHost.Build(() => new GameObject("Swapper").AddComponent<I18nAssetSwapperNGUI>().m_FontLanguageGroups = new[]
		{
			new UIFontLanguageGroup { m_BaseFont = l_Base, m_PossibleCombinations = new[]
			{
				new UIFontCombination { m_Language = s_English, m_LanguageFont = l_English },
				new UIFontCombination { m_Language = new I18nLanguage("German", "de_DE"), m_LanguageFont = l_German },
			} },
		});
		// A fresh German instance matches the group's own German instance, so languages match by
		// value.
		I18nAssetSwapperNGUI.UpdateFontsToLanguage(new I18nLanguage("German", "de_DE"));
		Assert.Equal(l_German, l_Base.replacement);
		// French has no combination, so the German replacement stays in place.
		I18nAssetSwapperNGUI.UpdateFontsToLanguage(new I18nLanguage("French", "fr_FR"));
		Assert.Equal(l_German, l_Base.replacement);
	}

	[Fact]
	public void AuthoringWritesTheFilesALaterLoadReads()
	{
		// Bundled I18n files are copied into a data folder that becomes the data path, so
		// authoring writes to the copy.
		string l_Data = Path.Combine(m_PersistentPath, "Data");
		Directory.CreateDirectory(Path.Combine(l_Data, "Resources", "I18n"));
		foreach (string l_File in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "I18n")))
		{
			File.Copy(l_File, Path.Combine(l_Data, "Resources", "I18n", Path.GetFileName(l_File)));
		}
		EngineHost.SetDataPaths(l_Data, null);
		new GameObject("I18n").AddComponent<I18nMonoBehaviour>();

		I18nManager.AddNewKey(new I18nKey { m_KeyName = "New.Key", m_TagName = "Player" });
		I18nManager.AddNewTag(new I18nTag("New.Tag", "a=b", "English", "en_US"), s_English);
		I18nManager.AddNewKey(new I18nKey { m_KeyName = "Tagged.Key", m_TagName = "New.Tag" });
		// Uncached loads return the new entries, so they were written to the files. The tag text
		// a=b keeps its '='.
		Assert.Equal("Player", I18nManager.LoadKeys(s_English, false).First(k => k.m_KeyName == "New.Key").m_TagName);
		Assert.Equal("a=b", I18nManager.LoadTags(s_English, false).First(t => t.m_TagName == "New.Tag").m_Text);

		I18nManager.LoadKeysAndTagsForLanguage(s_English, true, false);
		I18nManager.DeleteKey(I18nManager.GetI18nKey("New.Key"));
		I18nManager.DeleteTag(I18nManager.GetI18nTag("New.Tag"), s_English);
		Assert.DoesNotContain(I18nManager.LoadKeys(s_English, false), k => k.m_KeyName == "New.Key");
		Assert.DoesNotContain(I18nManager.LoadTags(s_English, false), t => t.m_TagName == "New.Tag");
		// Deleting New.Tag moves Tagged.Key, which used it, to the first tag left.
		Assert.Equal(I18nManager.LoadTags(s_English, false)[0].m_TagName, I18nManager.LoadKeys(s_English, false).First(k => k.m_KeyName == "Tagged.Key").m_TagName);

		I18nLanguage l_German = new I18nLanguage("German", "de_DE");
		// A new language starts from English, with the same tag texts and the same number of keys.
		I18nManager.AddNewLanguage(l_German, s_English);
		Assert.Equal("Points", I18nManager.LoadTags(l_German, false).First(t => t.m_TagName == "Scores.Points").m_Text);
		Assert.Equal(I18nManager.LoadKeys(s_English, false).Count, I18nManager.LoadKeys(l_German, false).Count);
	}

	[Fact]
	public void LanguagePopupShowsUntilALanguageIsSelected()
	{
		GameObject l_Root = null;
		bool l_Dismissed = false;
		LanguageSelectionPopupFirstRun.OnLanguagePopupDismissed += () => l_Dismissed = true;
		EngineHost.Build(() =>
		{
			l_Root = new GameObject("PopupRoot");
			new GameObject("Popup").AddComponent<LanguageSelectionPopupFirstRun>().m_LanguagePopupRoot = l_Root;
		});
		Assert.True(l_Root.activeSelf);
		// Choosing a language fires the dismissal event and hides the root; the popup object is
		// gone one step later.
		GameObject.Find("Popup").SendMessage("LanguageSelected");
		EngineHost.Step();
		Assert.True(l_Dismissed);
		Assert.False(l_Root.activeSelf);
		Assert.Null(GameObject.Find("Popup"));

		// Once a language has been picked, a second popup hides its root and removes itself
		// without any message.
		EngineHost.Build(() =>
		{
			l_Root = new GameObject("PopupRoot");
			new GameObject("Popup").AddComponent<LanguageSelectionPopupFirstRun>().m_LanguagePopupRoot = l_Root;
		});
		EngineHost.Step();
		Assert.False(l_Root.activeSelf);
		Assert.Null(GameObject.Find("Popup"));
	}
}
