using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The player's figure: built from an avatar as the menus and finish screens ask for it, announced a
// frame later, painted from the avatar and edited by the appearance and clothes screens. The figure
// prefabs carry no art here, so each test pose is built with the parts the model paints.
[Collection("Engine")]
public class CharacterTests : IDisposable
{
    /// <summary>
    /// figure makes one tk2dSprite child for each name here; part() looks children up by these
    /// names, so a name missing here gives a null reference in any test that reads it.
    /// </summary>
    private static readonly string[] parts = { "skin", "hairType", "hairUnderHat", "hatType", "shirt", "shorts", "stripes" };
    /// <summary>
    /// The three colours are distinct so each assert shows which avatar field reached which part:
    /// skin to skin, white to the hat and shirt, red as the secondary kit colour to the shorts.
    /// </summary>
    private static readonly Color skin = new Color(0.9f, 0.6f, 0.5f);
    private static readonly Color red = new Color(1, 0, 0);
    private static readonly Color white = new Color(1, 1, 1);

    /// <summary>
    /// Each figure announced alone through modelCreated, in the order announced.
    /// </summary>
    private readonly List<CharacterModel> created = new List<CharacterModel>();
    /// <summary>
    /// Each array announced through modelCreatedMultiple, one entry per announcement.
    /// </summary>
    private readonly List<CharacterModel[]> createdLists = new List<CharacterModel[]>();

    public CharacterTests()
    {
        EngineLoop.reset();
        // Every model name the tests use loads the same posed prefab, so any test can ask for any
        // figure.
        foreach (string model in new[] { CharacterModel.model3, CharacterModel.model4, CharacterModel.model7, CharacterModel.model3_thumb })
            EngineLoop.prefabBuilders["Characters/" + model] = figure;
        // The signals take Action delegates; removeAll in Dispose drops these, so a later test
        // never fills these lists.
        CharacterModel.modelCreated.add(new Action<CharacterModel>(created.Add));
        CharacterModel.modelCreatedMultiple.add(new Action<CharacterModel[]>(createdLists.Add));
    }

    public void Dispose()
    {
        CharacterModel.modelCreated.removeAll();
        CharacterModel.modelCreatedMultiple.removeAll();
        // Builders are cleared before the last reset, so the figure builder does not outlive this
        // test class.
        EngineLoop.prefabBuilders.Clear();
        EngineLoop.reset();
    }

    // Parts stand right of the figure's centre, so a mirrored figure has them on the left.
    private static void figure(GameObject prefab)
    {
        foreach (string name in parts)
        {
            GameObject part = new GameObject(name);
            part.transform.parent = prefab.transform;
            // x = 1 is what handed mirrors: a left-handed figure has its parts at x = -1.
            part.transform.localPosition = new Vector3(1, 0, 0);
            part.AddComponent<tk2dSprite>();
        }
    }

    private static STAvatar avatar(bool female)
    {
        return new STAvatar { female = female, hairStyle = "bun", headGear = CharacterConfig.none, skinColour = skin, hatColour = white, kitColour = white, kitSecondaryColour = red };
    }

    private static tk2dBaseSprite part(CharacterModel character, string name)
    {
        return character.transform.Find(name).GetComponent<tk2dBaseSprite>();
    }

    [Fact]
    public void ACharacterIsBuiltForAnAvatarAndAnnouncedOnTheNextFrame()
    {
        STAvatar player = avatar(true);

        // createAsync alone announces nothing: created stays empty until runFrame.
        CharacterModel.createAsync(player, CharacterModel.model4);
        Assert.Empty(created);
        EngineLoop.runFrame();

        // A single avatar goes only to modelCreated; the list signal stays empty.
        CharacterModel character = Assert.Single(created);
        Assert.Empty(createdLists);
        Assert.True(character.female);
        Assert.NotNull(character.GetComponent<AnchorPoint>());
        Assert.Equal(skin, part(character, "skin").color);
        Assert.Equal("bun", part(character, "hairType").CurrentSprite.name);
        // headGear none hides the hat part instead of showing an empty sprite.
        Assert.False(part(character, "hatType").gameObject.activeSelf);
        Assert.Equal(white, part(character, "shirt").color);
        Assert.Equal(red, part(character, "shorts").color);
        // Two more frames add no second entry, so a figure is announced once.
        EngineLoop.runFrames(2);
        Assert.Single(created);
    }

    [Fact]
    public void EditsShowOnTheCharacterAndAreSavedFromItsConfigNotTheAvatar()
    {
        STAvatar player = avatar(false);
        CharacterModel.createAsync(player, CharacterModel.model7);
        EngineLoop.runFrame();
        CharacterModel character = created[0];

        // These setters repaint at once; the asserts below need no frame step.
        character.hatStyle = CharacterConfig.cap;
        character.handed = true;
        character.shirtColor = red;

        Assert.True(part(character, "hatType").gameObject.activeSelf);
        Assert.Equal("cap", part(character, "hatType").CurrentSprite.name);
        Assert.False(part(character, "hairType").gameObject.activeSelf);
        Assert.True(part(character, "hairUnderHat").gameObject.activeSelf);
        // Being handed mirrors the figure: the skin part at x = 1 moves to -1.
        Assert.Equal(-1f, part(character, "skin").transform.localPosition.x);
        Assert.Equal(red, part(character, "shirt").color);
        // getConfig holds the edits, while the avatar passed to createAsync keeps no headgear and
        // right hand, so edits never write back into it.
        STAvatar edited = character.getConfig() as STAvatar;
        Assert.Equal(CharacterConfig.cap, edited.headGear);
        Assert.True(edited.leftHanded);
        Assert.Equal(CharacterConfig.none, player.headGear);
        Assert.False(player.leftHanded);

        // Closing the clothes panel puts the saved avatar back on.
        character.setConfig(player);
        // setConfig repaints from the avatar it is given: the hat is hidden again, the skin is
        // back at x = 1 and the shirt is white again.
        Assert.False(part(character, "hatType").gameObject.activeSelf);
        Assert.Equal(1f, part(character, "skin").transform.localPosition.x);
        Assert.Equal(white, part(character, "shirt").color);
    }

    [Fact]
    public void AListIsAnnouncedInTheOrderAskedAndAListOfOneAlsoAlone()
    {
        // Configs and model names pair up by index, and the whole list is announced once, in the
        // order asked.
        CharacterModel.createAsync(new PlayerConfig[] { new PlayerConfig { female = false }, new PlayerConfig { female = true } }, new[] { CharacterModel.model3, CharacterModel.model7 });
        EngineLoop.runFrame();

        CharacterModel[] pair = Assert.Single(createdLists);
        Assert.Empty(created);
        Assert.False(pair[0].female);
        Assert.True(pair[1].female);
        // A plain PlayerConfig comes back from getConfig with that exact type.
        Assert.IsType<PlayerConfig>(pair[1].getConfig());

        // The trophy cabinet asks for one portrait and waits on modelCreated.
        CharacterModel.createThumbAsync(new STAvatar[] { avatar(true) }, new[] { CharacterModel.model3_thumb });
        EngineLoop.runFrame();

        // A list of one goes out both ways: alone on modelCreated and as a second entry in
        // createdLists.
        Assert.True(Assert.Single(created).female);
        Assert.Equal(2, createdLists.Count);
    }

    [Fact]
    public void ADisposedCharacterIsNeverAnnounced()
    {
        CharacterModel.createAsync(avatar(false), CharacterModel.model3);
        // The model exists right after createAsync; only its announcement waits for a frame, so it
        // can be found and disposed before that.
        CharacterModel character = UnityEngine.Object.FindObjectOfType<CharacterModel>();

        character.dispose();
        // Two frames pass after dispose and still nothing is announced.
        EngineLoop.runFrames(2);

        Assert.Empty(created);
    }
}
