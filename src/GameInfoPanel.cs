using UnityEngine;

public class GameInfoPanel : MonoBehaviour {

	public UILabel LabelCredits;
	public UISprite SpriteArgillium;
	/// <summary>
	/// The bar is drawn as 14 sections of 8 pixels each, so a full bar is 112 pixels wide, the
	/// width set in Awake.
	/// </summary>
	private const int ARG_SECTIONS_COUNT = 14, ARG_SECTION_WIDTH = 8;

	// Use this for initialization
	private void Awake () 
	{
		NGUITools.SetActive(SpriteArgillium.gameObject, true);
		SpriteArgillium.width = ARG_SECTIONS_COUNT * ARG_SECTION_WIDTH;
	}

	// Use this for initialization
	private void Start () 
	{
		ResourceManager.Instance.AddResourceChangedDelegate(onResourceAmountChanged);
	}
	
	private void onResourceAmountChanged (Resource resource) 
	{
		if (resource.Type == ResourceType.Credits)
			UpdateCredits(resource.CurrentAmount);
		else if (resource.Type == ResourceType.Argellium)
			UpdateArgellium(((float)resource.CurrentAmount) / ((float)resource.MaxAmount));
	}
	
	public void UpdateCredits (int credits) 
	{
		LabelCredits.text = credits.ToString();
	}

	public void UpdateArgellium (float modifier) 
	{
		// Rounding up keeps any non-zero amount visible as at least one section, e.g. 0.05 * 14 =
		// 0.7 gives 1 section (8 px).
		int sections = Mathf.CeilToInt(ARG_SECTIONS_COUNT * modifier);
		
		// At zero the sprite is hidden rather than given zero width; a later non-zero update shows
		// it again.
		if (sections == 0)
			NGUITools.SetActive(SpriteArgillium.gameObject, false);
		else
		{
			NGUITools.SetActive(SpriteArgillium.gameObject, true);
			SpriteArgillium.width = ARG_SECTION_WIDTH * sections;
		}
	}
}
