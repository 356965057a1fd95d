/*
 * Builds the first scene in code: a plain UI root with the logo and a hidden loading label, plus
 * the language picker and the story as inactive objects without parents, whose buttons call their
 * own methods by name. PreludeManager gets references to all of them. Two animation events then
 * drive the sequence: one ends the intro and one finishes the story's opening.
 */
using UnityEngine;

/// <summary>
/// The Prelude scene: the intro logo, then the language picker and the story as prefabs that
/// PreludeManager adds on a first start.
/// </summary>
public static class PreludeScene
{
    public const float IntroTime = 2f;

    public static void Build()
    {
        // Drops any events left from the other scene before this scene adds its own.
        SceneKit.ClearAnimationEvents();
        SceneKit.Audio();
        var root = SceneKit.Make("UI Root");

        var prelude = SceneKit.Add<PreludeManager>("PreludeManager");
        prelude.GO_Logo = SceneKit.Sprite("GO_Logo", root, "logo").gameObject;
        prelude.GO_Loading = SceneKit.Label("GO_Loading", root, "Loading").gameObject;
        prelude.GO_Loading.SetActive(false);
        prelude.ReferenceFont = SceneKit.Add<UIFont>("Font_Reference");
        prelude.LocalizationParent = root;
        prelude.StoryManagerParent = root;

        // Parentless and inactive, like a prefab not yet placed; its buttons carry EventDelegates
        // to LangNext, LangPrev and Continue on the picker.
        var picker = SceneKit.Add<LocalizationResolver>("LocalizationResolver prefab", null, false);
        picker.Sprite_Flag = SceneKit.Sprite("Sprite_Flag", picker.gameObject, "flag_en.jpg");
        picker.Label_Bt_Continue = SceneKit.Label("Label_Bt_Continue", picker.gameObject, "OK");
        SceneKit.Button("Bt_Next", picker.gameObject, picker, "LangNext");
        SceneKit.Button("Bt_Prev", picker.gameObject, picker, "LangPrev");
        SceneKit.Button("Bt_Continue", picker.gameObject, picker, "Continue");
        prelude.LocalizationResolver = picker.gameObject;

        var story = SceneKit.Add<StoryManager>("StoryManager prefab", null, false);
        story.GO_Page_1 = SceneKit.Sprite("GO_Page_1", story.gameObject, "story_1", false).gameObject;
        story.GO_Page_2 = SceneKit.Sprite("GO_Page_2", story.gameObject, "story_2", false).gameObject;
        story.GO_Bt_Prev = SceneKit.Button("GO_Bt_Prev", story.gameObject, story, "StoryPrev", false).gameObject;
        story.GO_Bt_Next = SceneKit.Button("GO_Bt_Next", story.gameObject, story, "StoryNext", false).gameObject;
        story.Label_Story = SceneKit.Label("Label_Story", story.gameObject);
        prelude.StoryManager = story.gameObject;

        // The intro animation ends with its event; the story's opening and fade-in end with theirs.
        SceneKit.OnShown(prelude.gameObject, IntroTime, prelude.OnIntroFinished);
        // A delay of 0 fires on the first event run in which the story object is active and calls
        // both callbacks in this order. It fires again after each hide and show.
        SceneKit.OnShown(story.gameObject, 0, () =>
        {
            story.OnStoryInitFinised();
            story.OnFadeInFinised();
        });
    }
}
