/*
 * Maps a subject icon index to a sprite in a sprite atlas through a fixed list of sprite names,
 * and can report that sprite's pixel size.
 */
using UnityEngine;
using UnityEngine.U2D;

public class subjectIconScript : MonoBehaviour
{
    public SpriteAtlas spriteAtlas;

    /// <summary>
    /// The getters select a name by its position here, so inserting or reordering entries changes
    /// the icon each existing index shows. There are 41 entries, so valid indices run from 0 to 40.
    /// </summary>
    private string[] m_Sprites =
    {
    	"ACTOR_ICON",
        "ART_ICON",
        "BUSINESS_ICON",
		"CELEBS_ICON",
		"COOKING_ICON",
		"ENGINEERING_ICON",
		"GEOGRAPHY_ICON",
		"HISTORY_ICON",
		"LITERATURE_ICON",
		"MILITARY_ICON",
		"MOVIES_ICON",
		"MUSIC_ICON",
		"NATURE_ICON",
		"POLITICS_ICON",
		"SCIENCE_ICON",
		"SINGER_ICON",
		"SPORT_ICON",
		"TELEVISION_ICON",
		"TOYS_AND_GAMES_ICON",

        "ACTION_ICON",
        "ACTORS_ICON",
        "ALBUMS_ICON",
        "AWARDS_ICON",
        "BANDS_AND_ARTISTS",
        "BEHIND_THE_SCENE",
        "BOX_OFFICE",
        "CELEBRITY",
        "CHART HITS",
        "CLASSIC_MOVIES",
        "COMEDY",
        "COMICS",
        "CREW_CREDITS",
        "DRAMA_ICON",
        "FAMILY",
        "MAKING_OF",
        "ROMANCE",
        "SCI_FI_FANTASY_HORROR",
        "TV",
        "VIDEOGAMES",
        "WORLD_CINEMA",
        "STAGE"
    };


    void Start()
    {
        
    }

    public Sprite GetIconFromIndex(int iIconIndex)
    {
        Sprite[] pSprites = new Sprite[1];
        // If no atlas sprite has that name, the slot stays null and null is returned.
        spriteAtlas.GetSprites(pSprites, m_Sprites[iIconIndex]);
        return pSprites[0];        
    }

    public Vector2 GetIconSize(int iIconIndex)
    {
        Sprite[] pSprites = new Sprite[1];
        spriteAtlas.GetSprites(pSprites, m_Sprites[iIconIndex]);

        // The sprite's rect is in texture pixels; for example, an icon cut at 128 by 96 gives
        // (128, 96).
        return new Vector2(pSprites[0].rect.size.x, pSprites[0].rect.size.y);
    }

     void Update()
    {
       

    }
}
