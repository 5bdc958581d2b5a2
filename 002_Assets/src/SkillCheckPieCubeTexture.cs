/*
 * Draws the same two-color pie as the combat version, but the player's share comes from the first
 * SkillCheckValues entry read as a percentage. Setting the property converts and clamps that
 * share, then redraws into a new point-filtered texture on the RawImage found in Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkillCheckPieCubeTexture : MonoBehaviour
{
    public Color PlayerColor, EnemyColor;
    public int TextureSquareSize;

    private RawImage rawImage;
    private Texture2D m_texture;
    private float[] skillCheckValues;
    private float playerSkillCheckOdds;

    public float[] SkillCheckValues 
    { 
        get { return skillCheckValues; }
        set 
        {
            skillCheckValues = value;
			// Only element 0 is read; it is divided by 100 and kept within 0.05 to 0.95, so 40
			// gives 0.4, 120 gives 0.95 and 3 gives 0.05, leaving both slices visible.
			playerSkillCheckOdds = skillCheckValues[0]/100f;
			if(playerSkillCheckOdds > .95f)
			{
				playerSkillCheckOdds = .95f;
			}else if(playerSkillCheckOdds < .05f)	
			{
				playerSkillCheckOdds = .05f;
			}
            if (rawImage != null)
            {
                Draw();
            }
        }
    }

	void Start ()
    {
        rawImage = gameObject.GetComponent<RawImage>();
	}
	
    void Draw()
    {
        int x = TextureSquareSize;
        int y = TextureSquareSize;
        Texture2D texture = new Texture2D(x, y, TextureFormat.ARGB32, false);
        texture.filterMode = FilterMode.Point;

        for (int i = 0; i < x; i++)
        {
            for (int j = 0; j < y; j++)
            {
                // FindColorForPoint receives the loop indices in the reverse order from SetPixel,
                // so its x is the texture row.
                texture.SetPixel(j, i, FindColorForPoint(i, j));
            }
        }

        texture.Apply();
        // The texture of the previous draw is no longer shown, so it is freed.
        Destroy(m_texture);
        m_texture = texture;
        rawImage.texture = texture;
    }
  
    Color FindColorForPoint(int x, int y)
    {
        Color color;
        float circleRadius = (TextureSquareSize - 1) / 2;
        float xToCenter = x - circleRadius;
        float yToCenter = y - circleRadius;
        double playerAngleLimit = Math.PI * 2 * playerSkillCheckOdds;
        double distanceAngle = Math.Atan2(yToCenter, xToCenter) + Math.PI;

        if (distanceAngle > playerAngleLimit)        
            color = EnemyColor;        
        else        
            color = PlayerColor;

        return color;
    }
}
