/*
 * Renders a friend entry. Awake looks up the child label, follow button and divider by fixed child
 * names, and setData stores the FriendTileData and calls prepareTile. prepareTile writes the name
 * and follow label, wires the click handlers and builds the avatar portrait. The portrait copies
 * the shared male and female models from FriendTileData once per renderer and shows the one
 * matching the avatar. Tapping the tile opens the friend's online profile URL; follow clicks
 * dispatch the selected signal with the tile data.
 */
using System;
using UnityEngine;

[Serializable]
public class FriendItemRenderer : ItemRenderer
{
	public FriendItemRenderer()
	{
		// The signal is typed with FriendTileData, matching the payload OnFollowButtonClicked
		// dispatches.
		selected = new Signal1(typeof(FriendTileData));
	}

	public static Component create(TileData data)
	{
		var result = STUtils.createObject("Tiles/FriendTile", typeof(FriendItemRenderer));
		return result;
	}

	public FriendTileData tileData;
	public Signal1 selected;
	public tk2dUIItem uiItem;
	public tk2dTextMesh displayName;
	public tk2dTextMesh points;
	public tk2dUIItem followButton;
	public GameObject line;
	public CharacterModel female;
	public CharacterModel male;
	public CCText followText;

	public void Awake()
	{
		displayName = gameObject.transform.FindChild("DisplayName").GetComponent<tk2dTextMesh>();
		points = gameObject.transform.FindChild("Points").GetComponent<tk2dTextMesh>();
		uiItem = gameObject.GetComponent<tk2dUIItem>();
		followButton = gameObject.transform.FindChild("Follow").GetComponent<tk2dUIItem>();
		line = gameObject.transform.FindChild("BottomDivider").gameObject;
		followText = followButton.gameObject.transform.FindChild("graphic").gameObject.transform.FindChild("text").GetComponent<CCText>();
	}

	public void prepareTile()
	{
		displayName.text = tileData.name;
		// The tile click handler and the follow handler are both removed before they are
		// re-added.
		uiItem.OnClick -= OnTileClick;
		uiItem.OnClick += OnTileClick;
		// The follow handler is re-added only while not following, so on a following tile the
		// follow button gets no handler from here.
		followButton.OnClick -= OnFollowButtonClicked;
		if (tileData.following)
		{
			followText.Text = StringsStore.Get("following");
		}
		else
		{
			followText.Text = StringsStore.Get("follow");
			followButton.OnClick += OnFollowButtonClicked;
		}
		loadCharacterPortrait();
	}

	private void loadCharacterPortrait()
	{
		// Both models are built only on the first call, when neither exists; later calls reuse
		// them.
		if (female == null && male == null)
		{
			female = ((GameObject)Instantiate(FriendTileData.female.gameObject, FriendTileData.female.transform.position, FriendTileData.female.transform.rotation)).GetComponent<CharacterModel>();
			male = ((GameObject)Instantiate(FriendTileData.male.gameObject, FriendTileData.male.transform.position, FriendTileData.male.transform.rotation)).GetComponent<CharacterModel>();
			displayCharacterPortrait(male, false);
			displayCharacterPortrait(female, true);
		}
		if (tileData.avatar != null)
		{
			if (tileData.avatar.female)
			{
				// The chosen model is recorded on the tile data and the other model is hidden.
				tileData.characterModel = female;
				male.gameObject.SetActive(false);
			}
			else
			{
				tileData.characterModel = male;
				female.gameObject.SetActive(false);
			}
			tileData.characterModel.gameObject.SetActive(true);
			tileData.characterModel.setConfig(tileData.avatar.clone());
			transform.Find("CharacterPortraitThumbTransform").gameObject.SetActive(true);
		}
		else
		{
			transform.Find("CharacterPortraitThumbTransform").gameObject.SetActive(false);
		}
	}

	private void displayCharacterPortrait(CharacterModel character, bool isFemale)
	{
		// Depth is set through local z: the thumb container at 0, the character at -1, then the
		// layers from skin at -0.01 down to hat shade at -0.09, so each later layer gets a lower
		// z.
		string thumbPath = "CharacterPortraitThumbTransform";
		updateDepthOfComponent(thumbPath, 0);
		string characterName = character.gameObject.name;
		string characterPath = thumbPath + "/" + characterName;
		updateDepthOfComponent(characterPath, -1f);
		STUtils.AddChild(transform.Find(thumbPath).gameObject, character);
		character.gameObject.SetActive(true);
		if (isFemale)
		{
			character.transform.localPosition = new Vector3(-0.9702835f, 6.332937f, 0f);
		}
		else
		{
			character.transform.localPosition = new Vector3(-0.9482288f, 6.332937f, 0f);
		}
		updateDepthOfComponent(characterPath + "/skin", -0.01f);
		updateDepthOfComponent(characterPath + "/detail", -0.05f);
		updateDepthOfComponent(characterPath + "/hairType", -0.06f);
		updateDepthOfComponent(characterPath + "/hairUnderHat", -0.06f);
		updateDepthOfComponent(characterPath + "/hairShade", -0.07f);
		updateDepthOfComponent(characterPath + "/hairShadeUnderHat", -0.07f);
		updateDepthOfComponent(characterPath + "/hatType", -0.08f);
		updateDepthOfComponent(characterPath + "/hatShade", -0.09f);
	}

	private void updateDepthOfComponent(string name, float depth)
	{
		// Returns without change when the path does not resolve under this transform; otherwise
		// only the local z is altered.
		Transform found = transform.Find(name);
		if (found == null)
		{
			return;
		}
		GameObject component = transform.Find(name).gameObject;
		if (component != null)
		{
			Vector3 position = component.transform.localPosition;
			position.z = depth;
			component.transform.localPosition = position;
		}
	}

	public override void setData(TileData data)
	{
		tileData = data as FriendTileData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	private void OnTileClick()
	{
		Application.OpenURL(tileData.onlineProfile);
	}

	public override float length
	{
		get { return 3.5f; }
	}

	public void OnFollowButtonClicked()
	{
		// A first click switches the label to following and dispatches the data; it does not set
		// tileData.following itself.
		if (!tileData.following)
		{
			followText.Text = StringsStore.Get("following");
			selected.dispatch(tileData);
		}
		else
		{
			OnTileClick();
		}
	}
}
