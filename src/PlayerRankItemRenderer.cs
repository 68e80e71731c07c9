/*
 * Shows one row of a player ranking. create instantiates the row prefab, and Awake finds its
 * labels and click item by child name. setData either hides the row for null data or activates it
 * and calls prepareTile, which fills the name, rank and points, hooks the click, and loads a
 * portrait. The first portrait load clones both template models from PlayerRankTileData, layers
 * them under CharacterPortraitThumbTransform and keeps them; later loads reuse them and show the
 * one that matches avatar.female. A click dispatches selected and opens the player's onlineProfile
 * URL.
 */
using UnityEngine;

public class PlayerRankItemRenderer : ItemRenderer
{
    public PlayerRankTileData tileData;

	public Signal1 selected = new Signal1(typeof(PlayerRankTileData));

    //Player Data
    public tk2dUIItem uiItem;

	public GameObject rankTitle;
	public GameObject pointsTitle;
	public tk2dTextMesh displayName;
	public tk2dTextMesh points;
	public tk2dTextMesh rank;
	public GameObject line;
	
	public CharacterModel female;
	public CharacterModel male;
	
    public static Component create(TileData data) {
		return STUtils.createObject("Tiles/PlayerRankTile", typeof(PlayerRankItemRenderer));
	}

    public override void Awake()
    {
        // Lookups use exact child names, so renaming a prefab child makes these lines throw.
        this.displayName = this.gameObject.transform.FindChild("DisplayName").GetComponent<tk2dTextMesh>();
        this.points = this.gameObject.transform.FindChild("Points").GetComponent<tk2dTextMesh>();
        this.rank = this.gameObject.transform.FindChild("Rank").GetComponent<tk2dTextMesh>();
        this.line = this.gameObject.transform.FindChild("BottomDivider").gameObject;
		this.rankTitle = this.gameObject.transform.FindChild("SWRTitle").gameObject;
		this.pointsTitle = this.gameObject.transform.FindChild("PointsTitle").gameObject;
        this.uiItem = this.gameObject.GetComponent<tk2dUIItem>();
    }
	
	public override void prepareTile()
	{
		// Falls back to "PLAYER" plus the id. For example, an empty name with playerId 42 shows
		// PLAYER42.
		this.displayName.text = !string.IsNullOrEmpty(this.tileData.name) ? this.tileData.name : "PLAYER" + this.tileData.playerId;

		// A negative rank hides both titles and both values. Otherwise the values are formatted
		// with group separators, so 1234567 becomes "1,234,567" in an English culture.
		if (this.tileData.rankInt >= 0)
		{
            this.rank.text = this.tileData.rankInt <= 999999999 ? this.tileData.rankInt.ToString("n0") : "10,000,000,000+";
            this.points.text = this.tileData.pointInt.ToString("n0");
			this.rankTitle.SetActive(true);
			this.rank.gameObject.SetActive(true);
			this.pointsTitle.SetActive(true);
			this.points.gameObject.SetActive(true);
		}
		else
		{
			this.rankTitle.SetActive(false);
			this.rank.gameObject.SetActive(false);
			this.pointsTitle.SetActive(false);
			this.points.gameObject.SetActive(false);
		}

		// Removed before adding, so reusing the row keeps a single click handler.
		this.uiItem.OnClick -= this.OnTileClick;
		this.uiItem.OnClick += this.OnTileClick;
		this.loadCharacterPortrait();
	}
	
	void loadCharacterPortrait()
	{
		// The clones are made only when both are null, so each row creates its pair once and
		// reuses it across setData calls.
		if (this.female == null && this.male == null)
		{
			this.female = ((GameObject) MonoBehaviour.Instantiate(PlayerRankTileData.female.gameObject, PlayerRankTileData.female.transform.position, PlayerRankTileData.female.transform.rotation)).GetComponent<CharacterModel>();
			this.male = ((GameObject) MonoBehaviour.Instantiate(PlayerRankTileData.male.gameObject, PlayerRankTileData.male.transform.position, PlayerRankTileData.male.transform.rotation)).GetComponent<CharacterModel>();

			// Both models are added and shown here. The branch below hides the one that does not
			// match.
			this.displayCharacterPortrait(this.male, false);
			this.displayCharacterPortrait(this.female, true);
		}

        // A null avatar hides the whole portrait container.
        if (this.tileData.avatar != null)
		{
            if (this.tileData.avatar.female)
			{
				this.tileData.characterModel = this.female;
				this.male.gameObject.SetActive(false);
			}
			else
			{
				this.tileData.characterModel = this.male;
				this.female.gameObject.SetActive(false);
			}

            // The chosen model gets a clone of the avatar config, then it and the container are
            // shown.
            this.tileData.characterModel.setConfig(this.tileData.avatar.clone());

			this.tileData.characterModel.gameObject.SetActive(true);
			this.transform.Find("CharacterPortraitThumbTransform").gameObject.SetActive(true);
		}
		else
        {
			this.transform.Find("CharacterPortraitThumbTransform").gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Parents the model under the container, places it, and sets z depths. The container is at 0,
	/// the model at -1, and its parts run from skin at -0.01 down to hatShade at -0.09. The part
	/// paths resolve only after AddChild, because they lie below the container.
	/// </summary>
	void  displayCharacterPortrait(CharacterModel character, bool  isfemale)
	{
		const string name = "CharacterPortraitThumbTransform";
		
		updateDepthOfComponent((name), 0);
		var characterName = character.gameObject.name;
		updateDepthOfComponent((name+"/"+characterName), -1);
		this.transform.Find(name).gameObject.AddChild(character);
		character.gameObject.SetActive(true);
		
		
		if (isfemale == true)
		{
			// The two fixed offsets differ only in x.
			character.transform.localPosition = new Vector3(-0.9702835f, 6.332937f, 0);
		}
		else
		{
            character.transform.localPosition = new Vector3(-0.9482288f, 6.332937f, 0);
		}
		
		updateDepthOfComponent((name+"/"+characterName+"/skin"),      -0.01f);
		updateDepthOfComponent((name+"/"+characterName+"/detail"),    -0.05f);
		updateDepthOfComponent((name+"/"+characterName+"/hairType"),     -0.06f);
		updateDepthOfComponent((name+"/"+characterName+"/hairUnderHat"),     -0.06f);
		updateDepthOfComponent((name+"/"+characterName+"/hairShade"),     -0.07f);
		updateDepthOfComponent((name+"/"+characterName+"/hairShadeUnderHat"),     -0.07f);
		updateDepthOfComponent((name+"/"+characterName+"/hatType"),   -0.08f);
		updateDepthOfComponent((name+"/"+characterName+"/hatShade"),  -0.09f);
	}
	
	/// <summary>
	/// Moves only the local z of the child at the given path. A path that does not exist is
	/// ignored.
	/// </summary>
	void 	updateDepthOfComponent( string name,  float  depth)
	{
		var t = this.transform.Find(name);
		if(t == null)
			return;
		
        var component = this.transform.Find(name).gameObject;

        if (component != null)
        {
            var localPosition = component.transform.localPosition;

            localPosition.z = depth;

            component.transform.localPosition = localPosition;
        }
	}

    public override void setData(TileData data)
    {
        // Null data hides the row instead of filling it. Non-null data reactivates the row first,
        // if needed.
        if (data != null)
        {
            if (!gameObject.active)
            {
                gameObject.SetActive(true);
            }

            tileData = data as PlayerRankTileData;
            prepareTile();
        }
        else
        {
            gameObject.SetActive(false);
        }

    }

    public override TileData getData()
    {
        return tileData;
    }
	
    /// <summary>
    /// Dispatches first, then opens the profile URL.
    /// </summary>
    void OnTileClick()
    {
        selected.dispatch(tileData);
        Application.OpenURL(tileData.onlineProfile);
    }

    /// <summary>
    /// Every row has the same fixed length.
    /// </summary>
    public override float length
    {
        get
        {
            return 3.5f;
        }
    }
}
