/*
 * Draws a two-color pie chart into a new square texture shown by the RawImage found in Start.
 * Setting CombatSkills computes the player's share, the first value over the sum of the first two,
 * and redraws. FindColorForPoint then gives each pixel PlayerColor if its angle about the center
 * falls within that share of a full turn.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PieCubeTexture : MonoBehaviour
{
    public Color PlayerColor, EnemyColor;
    public int TextureSquareSize;

    private RawImage rawImage;
    private Texture2D m_texture;
    private float[] combatSkills;
    private float playerCombatOdds;

    public float[] CombatSkills 
    { 
        get { return combatSkills; }
        set 
        {
            combatSkills = value; 
            // A sum of zero or less keeps the previous odds and skips the redraw, and before Start
            // has found the RawImage only the odds are stored.
            if ((combatSkills[0] + combatSkills[1]) > 0)
            {
                playerCombatOdds = combatSkills[0] / (combatSkills[0] + combatSkills[1]);
                if (rawImage != null)
                {
                    Draw();
                }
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
        // Integer division: a size of 64 gives a center of 31, not 31.5. Every pixel, corners
        // included, gets one of the two colors.
        float circleRadius = (TextureSquareSize - 1) / 2;
        float xToCenter = x - circleRadius;
        float yToCenter = y - circleRadius;
        double playerAngleLimit = Math.PI * 2 * playerCombatOdds;
        double distanceAngle = Math.Atan2(yToCenter, xToCenter) + Math.PI;

        if (distanceAngle > playerAngleLimit)        
            color = EnemyColor;        
        else        
            color = PlayerColor;

        return color;
    }
}
