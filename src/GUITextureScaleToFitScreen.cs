/*
 * On each enable, scales the GUITexture's pixel inset by one factor: the smaller of the
 * screen-to-inset width and height ratios. This fits the inset to the screen while keeping its
 * aspect.
 */
using UnityEngine;

public class GUITextureScaleToFitScreen : MonoBehaviour 
{
	private Rect m_NewPixelInset;
	
	private void CalculateSize()
	{
		m_NewPixelInset = guiTexture.pixelInset;
        float horizontal = Screen.width / m_NewPixelInset.width;
        float vertical = Screen.height / m_NewPixelInset.height;
        // A 480x320 inset on a 1920x1080 screen gives ratios of 4 and 3.375, so the scale is 3.375
        // and the inset becomes 1620x1080.
        float scale = Mathf.Min(horizontal, vertical);

        int newWidth = (int)(guiTexture.pixelInset.width * scale);
        int newHeight = (int)(guiTexture.pixelInset.height * scale);

        int newX = (int)(guiTexture.pixelInset.x * scale);
        int newY = (int)(guiTexture.pixelInset.y * scale);

        m_NewPixelInset = new Rect(newX, newY, newWidth, newHeight);
		
	}
	
    void OnEnable()
    {
		CalculateSize();

        guiTexture.pixelInset = m_NewPixelInset;
    }
	
}
