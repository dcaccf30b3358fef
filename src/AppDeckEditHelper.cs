/*
 * Keeps a lazily created, process-wide working copy of the user's deck plus the selected slot
 * index for deck editing. The copy is refreshed from the card manager on construction and on every
 * scene change except into the deck edit or panel select scenes, so edits survive moving between
 * those two. IsDeckChanged compares the copy with the deck the card manager holds.
 */
using System;
using System.Runtime.CompilerServices;
using aeUnityEngine;

public class AppDeckEditHelper : AppBaseUISceneHelper
{
    private static AppDeckEditHelper m_instance;

    private int m_select_index;

    private int[] m_deck;

    public AppDeckEditHelper()
    {
        // Registered with the task manager and excluded from auto deletion, so the singleton
        // persists across scenes.
        aeObjectTaskManager.GetInstance().RegistTask(this, 100);
        base.SetAutoDeleteFlg(false);
        int[] deck = AppUserCardManager.GetInstance().GetDeck();
        this.m_deck = new int[deck.Length];
        Array.Copy(deck, this.m_deck, this.m_deck.Length);
    }

    public override void Release()
    {
        base.Release();
        this.m_deck = null;
    }

    protected override void OnSceneChange()
    {
        base.OnSceneChange();
        string loadedLevelName = aeApplication.GetLoadedLevelName();
        if (loadedLevelName != "UI_DeckEditScene" && loadedLevelName != "UI_PanelSelectScene")
        {
            this.m_deck = null;
            int[] deck = AppUserCardManager.GetInstance().GetDeck();
            this.m_deck = new int[deck.Length];
            Array.Copy(deck, this.m_deck, this.m_deck.Length);
        }
    }

    public static int GetSelectIndex()
    {
        return AppDeckEditHelper.GetInstance().m_select_index;
    }

    public static void SetSelectIndex(int select_index)
    {
        AppDeckEditHelper.GetInstance().m_select_index = select_index;
    }

    public static int[] GetDeck()
    {
        return AppDeckEditHelper.GetInstance().m_deck;
    }

    public static void SetDeck(int[] deck)
    {
        AppDeckEditHelper.GetInstance().m_deck = null;
        // Stores the caller's array itself, not a copy, so later changes to that array show
        // through GetDeck.
        AppDeckEditHelper.GetInstance().m_deck = deck;
    }

    private static AppDeckEditHelper GetInstance()
    {
        if (AppDeckEditHelper.m_instance == null)
        {
            AppDeckEditHelper.m_instance = new AppDeckEditHelper();
        }
        return AppDeckEditHelper.m_instance;
    }

    public static bool IsDeckChanged()
    {
        int[] deck = AppDeckEditHelper.m_instance.m_deck;
        int[] deck2 = AppUserCardManager.GetInstance().GetDeck();
        // Compares element by element over the working copy's length; the first difference returns
        // true, otherwise false.
        for (int i = 0; i < deck.Length; i++)
        {
            if (deck[i] != deck2[i])
            {
                return true;
            }
        }
        return false;
    }
}
