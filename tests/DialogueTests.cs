/*
 * Drives the dialogue system: a character database, a manager with its speech box and audio
 * source, and a non-player character owning two dialogue trees. Line texts come from three English
 * tags loaded in the constructor. BuildScene assembles the scene so each test can talk, press
 * Space, call Continue or fire named actions, then check the text, delegates and speak counts. The
 * manager's delegates are static, so tests that subscribe remove their handler in a finally block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DialogueTests : EngineTest
{
	private adv_CharacterManager m_Characters;
	private adv_DialogueManager m_Manager;
	private adv_DlgSpeechGUI m_Speech;
	private adv_NonPlayerCharacter m_Npc;
	private adv_DialogueTree m_Tree;
	private adv_DialogueTree m_Farewell;

	public DialogueTests()
	{
		// Three tags are cached and loaded as English so the nodes' text tags resolve to the
		// sentences the tests compare against.
		I18nManager.CacheTagsFile(new I18nLanguage("English", "en_US"), "Line.Hello=Who goes there?\nLine.Answer=A friend.\nLine.Bye=Begone!");
		I18nManager.LoadKeysAndTagsForLanguage(new I18nLanguage("English", "en_US"), true, true);
	}

	/// <summary>
	/// Builds a line node. m_Next is the index of the following node, and -1 ends the tree.
	/// </summary>
	private static adv_DialogueNode Line(string a_Tag, int a_Next, string a_Speaker = null, string a_Audio = null)
	{
		return new adv_DialogueNode { m_TextTag = a_Tag, m_Next = a_Next, m_SpeakerID = a_Speaker, m_AudioName = a_Audio };
	}

	/// <summary>
	/// Builds an action node that runs the named action with its argument and then goes to m_Next.
	/// </summary>
	private static adv_DialogueNode Action(string a_Action, string a_Argument, int a_Next)
	{
		return new adv_DialogueNode { m_Action = a_Action, m_ActionArgument = a_Argument, m_Next = a_Next };
	}

	/// <summary>
	/// Passing false leaves out the manager and speech box. The default Greeting tree has two
	/// lines: the first is voiced by the 0.5 s clip "hello", and the second is spoken by Knight and
	/// ends the tree. Farewell is a single line.
	/// </summary>
	private void BuildScene(bool a_WithManager = true, params adv_DialogueNode[] a_Nodes)
	{
		EngineHost.Build(() =>
		{
			m_Characters = new GameObject("Characters").AddComponent<adv_CharacterManager>();
			m_Characters.m_Database = Resources.Load<TextAsset>("AdventureFramework/CharacterDatabase");
			m_Characters.m_PortraitFolder = "AdventureFramework/Portraits/";
			new GameObject("Callbacks").AddComponent<adv_DialogueCallbackManager>();
			if (a_WithManager)
			{
				m_Speech = Wire(new GameObject("Speech").AddComponent<adv_DlgSpeechGUI>());
				m_Manager = new GameObject("Dialogue").AddComponent<adv_DialogueManager>();
				m_Manager.m_SpeechGUI = m_Speech;
				m_Manager.m_AudioSource = m_Manager.gameObject.AddComponent<AudioSource>();
			}
			m_Npc = new GameObject("Shaman").AddComponent<adv_NonPlayerCharacter>();
			m_Npc.m_CharacterID = "Shaman";
			m_Npc.gameObject.AddComponent<adv_DialogueAudioDatabase>().m_Sounds = new[] { new AudioClip { name = "hello", length = 0.5f } };
			m_Tree = m_Npc.gameObject.AddComponent<adv_DialogueTree>();
			m_Tree.m_Owner = m_Npc;
			m_Tree.m_Identifier = "Greeting";
			m_Tree.m_Nodes = a_Nodes.Length > 0 ? a_Nodes : new[] { Line("Line.Hello", 1, null, "hello"), Line("Line.Answer", -1, "Knight") };
			m_Farewell = m_Npc.gameObject.AddComponent<adv_DialogueTree>();
			m_Farewell.m_Owner = m_Npc;
			m_Farewell.m_Identifier = "Farewell";
			m_Farewell.m_Nodes = new[] { Line("Line.Bye", -1) };
			m_Npc.m_DialogueTree = m_Tree;
		});
		EngineHost.Step();
	}

	/// <summary>
	/// Holds Space down for one frame, then releases it for one frame.
	/// </summary>
	private static void PressSpace()
	{
		EngineHost.SetKey(KeyCode.Space, true);
		EngineHost.Step();
		EngineHost.SetKey(KeyCode.Space, false);
		EngineHost.Step();
	}

	[Fact]
	public void CharacterDatabaseAnswersItsLookups()
	{
		BuildScene();
		Assert.Same(m_Characters, adv_CharacterManager.GetSingle());
		Assert.Equal("Shaman", m_Characters.GetCharData("Shaman").CharacterNameTranslated);
		Assert.False(m_Characters.GetCharData("Shaman").m_IsGoodGuy);
		Assert.Equal("Knight", m_Characters.GetPlayerData().m_CharacterID);
		Assert.NotNull(m_Characters.GetCharData("Knight").GetPortrait());
		// An unknown id gives null rather than throwing.
		Assert.Null(m_Characters.GetCharData("Nobody"));
		Assert.Contains("<id>Shaman</id>", m_Characters.ToXML());
	}

	private adv_CharacterManager LoadDatabase(string a_Xml)
	{
		adv_CharacterManager l_Manager = null;
		EngineHost.Build(() =>
		{
			l_Manager = new GameObject("Characters").AddComponent<adv_CharacterManager>();
			l_Manager.m_Database = new TextAsset(a_Xml);
		});
		return l_Manager;
	}

	[Fact]
	public void RepeatedIDsKeepTheFirstAndExtraElementsAreSkipped()
	{
		// Id A appears twice and the first entry wins; tags outside those read, such as voice, are
		// skipped.
		adv_CharacterManager l_Manager = LoadDatabase("<root>\n<CharData>\n<id>A</id>\n<nametag>First</nametag>\n<material>m</material>\n<goodGuy>False</goodGuy>\n<voice>x</voice>\n</CharData>\n"
			+ "<CharData>\n<id>A</id>\n<nametag>Second</nametag>\n<material>m</material>\n</CharData>\n"
			+ "<CharData>\n<id>B</id>\n<nametag>Third</nametag>\n<material>m</material>\n<goodGuy>True</goodGuy>\n</CharData>\n</root>");
		Assert.Equal("First", l_Manager.GetCharData("A").m_CharacterNameTag);
		Assert.False(l_Manager.GetCharData("A").m_IsGoodGuy);
		Assert.Equal("Third", l_Manager.GetCharData("B").m_CharacterNameTag);
		Assert.Equal(new List<string> { "A", "B" }, l_Manager.m_CharacterList);
	}

	[Fact]
	public void TalkingStartsTheTreeThenContinuesIt()
	{
		BuildScene();
		adv_DialogueTree l_Started = null;
		Action<adv_DialogueTree> l_OnStart = t => l_Started = t;
		// The delegate is static, so it is removed in finally even if Talk throws.
		adv_DialogueManager.DialogueStartedDelegate += l_OnStart;
		try
		{
			m_Npc.Talk();
		}
		finally
		{
			adv_DialogueManager.DialogueStartedDelegate -= l_OnStart;
		}
		Assert.Same(m_Tree, l_Started);
		Assert.True(m_Manager.m_InDialogue);
		Assert.Equal("Who goes there?", m_Speech.m_Text.text);
		// After 20 frames the voice has ended, and a second Talk moves on to the next line.
		EngineHost.Step(20);
		m_Npc.Talk();
		Assert.Equal("A friend.", m_Speech.m_Text.text);
	}

	[Fact]
	public void TalkWithNoManagerOnlyLogs()
	{
		BuildScene(false);
		m_Npc.Talk();
		Assert.Contains(EngineHost.Log, l => l.StartsWith("Cannot do talk"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ShowDialogOnStartTalksAFrameAfterStart()
	{
		BuildScene();
		EngineHost.Build(() => new GameObject("OnStart").AddComponent<ShowDialogOnStart>().m_NonPlayerCharacter = m_Npc);
		// One frame after building, the component has not talked yet; it does so on the following
		// frame.
		EngineHost.Step();
		Assert.False(m_Manager.m_InDialogue);
		EngineHost.Step();
		Assert.True(m_Manager.m_InDialogue);
	}

	[Fact]
	public void SpeechBoxShowsTheLineAndSpaceMovesOnOnlyWhenTheVoiceHasEnded()
	{
		BuildScene();
		m_Manager.StartDialogue(m_Tree);
		Assert.True(m_Speech.gameObject.activeSelf);
		Assert.Equal("Shaman", m_Speech.m_NameText.text);
		Assert.NotNull(m_Speech.m_CharPortrait.mainTexture);
		// The Shaman is not a good guy, so the bad-guy frame shows, and the first of two lines
		// gets "Tap to continue".
		Assert.False(m_Speech.m_GoodParent.activeSelf);
		Assert.True(m_Speech.m_BadParent.activeSelf);
		Assert.Equal("Tap to continue", m_Speech.m_NextButtonLabel.text);
		Assert.Equal("hello", m_Manager.m_AudioSource.clip.name);
		Assert.True(m_Manager.m_AudioSource.isPlaying);

		// Space while the 0.5 s clip still plays keeps the same line. After 15 frames Space moves
		// on to the Knight's line, now with the good-guy frame and "Tap to start".
		PressSpace();
		Assert.Equal("Who goes there?", m_Speech.m_Text.text);
		EngineHost.Step(15);
		PressSpace();
		Assert.Equal("A friend.", m_Speech.m_Text.text);
		Assert.Equal("Knight", m_Speech.m_NameText.text);
		Assert.True(m_Speech.m_GoodParent.activeSelf);
		Assert.Equal("Tap to start", m_Speech.m_NextButtonLabel.text);
	}

	[Fact]
	public void TheLastLineEndsTheTalkCountingItOnce()
	{
		BuildScene();
		adv_DialogueTree l_Completed = null;
		Action<adv_DialogueTree> l_OnComplete = t => l_Completed = t;
		adv_DialogueManager.DialogueCompleteDelegate += l_OnComplete;
		try
		{
			m_Manager.StartDialogue(m_Tree);
			EngineHost.Step(20);
			// The first Continue shows the last line and the second ends the talk. The completion
			// delegate then gets the tree, the box hides and the Shaman's count becomes 1.
			m_Manager.Continue();
			m_Manager.Continue();
		}
		finally
		{
			adv_DialogueManager.DialogueCompleteDelegate -= l_OnComplete;
		}
		Assert.Same(m_Tree, l_Completed);
		Assert.False(m_Manager.m_InDialogue);
		Assert.False(m_Speech.gameObject.activeSelf);
		Assert.Equal(1, m_Manager.GetCharSpeakCount("Shaman"));
	}

	[Fact]
	public void ATalkEndedEarlyStartsAgainFromTheFirstLine()
	{
		// These nodes carry no audio, so each Talk advances at once. Ending early and talking
		// again restarts at node 0.
		BuildScene(true, Line("Line.Hello", 1), Line("Line.Answer", 2), Line("Line.Bye", -1));
		m_Npc.Talk();
		m_Manager.EndDialogue();
		m_Npc.Talk();
		Assert.True(m_Speech.gameObject.activeSelf);
		Assert.Equal("Who goes there?", m_Speech.m_Text.text);
		m_Npc.Talk();
		Assert.Equal("A friend.", m_Speech.m_Text.text);
	}

	[Fact]
	public void ANodeSendsItsObjectiveThenTheNextLineShows()
	{
		// The action node between the lines is passed within the same Talk: its objective reaches
		// the watcher once and the next line shows.
		BuildScene(true, Line("Line.Hello", 1), Action("Send Objective", "gate", 2), Line("Line.Answer", -1));
		int l_Calls = 0;
		adv_DialogueCallbackManager.m_DlgCallbackManager.AddWatch("gate", (n, b) => l_Calls += n);
		m_Npc.Talk();
		m_Npc.Talk();
		Assert.Equal(1, l_Calls);
		Assert.Equal("A friend.", m_Speech.m_Text.text);
	}

	[Fact]
	public void ANodeSwitchesTreesWithoutCountingATalk()
	{
		// Switch Dialogue moves to the Farewell tree without counting a talk. The count rises to 1
		// only when Farewell's last line is continued past.
		BuildScene(true, Line("Line.Hello", 1), Action("Switch Dialogue", "Farewell", 2), Line("Line.Answer", -1));
		m_Npc.Talk();
		m_Npc.Talk();
		Assert.True(m_Manager.m_InDialogue);
		Assert.Equal("Begone!", m_Speech.m_Text.text);
		Assert.Equal(0, m_Manager.GetCharSpeakCount("Shaman"));
		m_Manager.Continue();
		Assert.Equal(1, m_Manager.GetCharSpeakCount("Shaman"));
	}

	[Fact]
	public void SpeakCountsActionsAndTheirJSONRoundTrip()
	{
		BuildScene();
		adv_DialogueDialogueInterface l_Interface = adv_DialogueDialogueInterface.m_DlgInterface;
		m_Manager.StartDialogue(m_Tree);
		// "#Self" is expected to read the count of the character whose tree is running, here the
		// Shaman.
		l_Interface.m_Actions["Set Tree Speak Count"]("3");
		Assert.Equal(3, l_Interface.m_IntFunctions["Get Speak Count"]("#Self"));
		// A non-number leaves the count at 3, and "Randomise Count in Range" with "1" is expected
		// to give 0.
		l_Interface.m_Actions["Set Tree Speak Count"]("lots");
		Assert.Equal(3, m_Manager.GetCharSpeakCount("Shaman"));
		l_Interface.m_Actions["Randomise Count in Range"]("1");
		Assert.Equal(0, m_Manager.GetCharSpeakCount("Shaman"));
		m_Manager.SetSpeakCount("Knight", "7");

		// The JSON is loaded into an emptied dictionary and must restore both entries, Knight 7
		// and Shaman 0.
		string l_JSON = m_Manager.CharSpeakDataToJSON();
		m_Manager.m_CharSpeakCount = new Dictionary<string, int>();
		m_Manager.LoadCharSpeakDataFromJSON(l_JSON);
		Assert.Equal(7, m_Manager.GetCharSpeakCount("Knight"));
		Assert.Equal(0, m_Manager.GetCharSpeakCount("Shaman"));
		Assert.Equal(2, m_Manager.m_CharSpeakCount.Count);
	}

	[Fact]
	public void ObjectivesReachTheirWatchersOncePerDelegate()
	{
		BuildScene();
		int l_Calls = 0;
		Action<int, bool> l_Watcher = (n, b) => l_Calls += n;
		// The same delegate added twice to the dialogue callback manager is still called once per
		// objective, and not at all after removal.
		adv_DialogueCallbackManager.m_DlgCallbackManager.AddWatch("gate", l_Watcher);
		adv_DialogueCallbackManager.m_DlgCallbackManager.AddWatch("gate", l_Watcher);
		adv_DialogueDialogueInterface.m_DlgInterface.m_Actions["Send Objective"]("gate");
		Assert.Equal(1, l_Calls);
		adv_DialogueCallbackManager.m_DlgCallbackManager.RemoveWatch("gate", l_Watcher);
		adv_DialogueCallbackManager.m_DlgCallbackManager.Interacted("gate");
		Assert.Equal(1, l_Calls);

		// The interact callback manager is held to the same rule: two adds give one call per
		// Interacted and none after removal.
		adv_InteractCallbackManager l_Interact = new GameObject("Interact").AddComponent<adv_InteractCallbackManager>();
		l_Interact.AddWatch("door", l_Watcher);
		l_Interact.AddWatch("door", l_Watcher);
		l_Interact.Interacted("door");
		Assert.Equal(2, l_Calls);
		l_Interact.RemoveWatch("door", l_Watcher);
		l_Interact.Interacted("door");
		Assert.Equal(2, l_Calls);
	}

	[Fact]
	public void SectionNpcTalksWithItsFirstTree()
	{
		BuildScene();
		adv_NonPlayerCharacter_Section l_Section = null;
		EngineHost.Build(() =>
		{
			l_Section = new GameObject("Section").AddComponent<adv_NonPlayerCharacter_Section>();
			l_Section.m_CharacterID = "Shaman";
			// Farewell is listed first, so Talk uses it.
			l_Section.m_DialogueTrees = new[] { m_Farewell, m_Tree };
		});
		l_Section.Talk();
		Assert.Equal("Begone!", m_Speech.m_Text.text);
	}

	[Fact]
	public void NpcTurnsToFaceThePlayer()
	{
		BuildScene();
		GameObject l_Player = new GameObject("Player") { tag = "Player" };
		// The player is at (10, 3, 0), yet after 60 frames the NPC must face straight along +x, so
		// the height difference does not tilt it.
		l_Player.transform.position = new Vector3(10, 3, 0);
		m_Npc.RotateToPlayer();
		EngineHost.Step(60);
		Assert.True(Vector3.Angle(m_Npc.transform.forward, Vector3.right) < 0.01f);
	}
}
