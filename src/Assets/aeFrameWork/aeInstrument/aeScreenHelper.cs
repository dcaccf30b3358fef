/*
 * Static helpers that fit a fixed design size to the device screen by scaling to one axis and
 * centring along the other.
 */
using UnityEngine;

public class aeScreenHelper
{
	
	/// <summary>
	/// Scales margins from viewport units to screen units. The Rect fields are reused as x = left,
	/// y = top, width = right and height = bottom. When the screen is no wider than the viewport
	/// aspect, width sets the scale and half the spare height is added to top and bottom. Otherwise
	/// height sets the scale and half the spare width goes to left and right. Example: screen
	/// 1080x1920, viewport 640x1136, margins 10 gives scale 1.6875 and spare 3, so top and bottom
	/// are 18.375 and left and right 16.875.
	/// </summary>
	public static Rect GetStretchedMargins( float application_screen_width, float application_screen_height, float viewport_width, float viewport_height, Rect margins = default(Rect) )
	{
		var size_ratio = application_screen_width / application_screen_height;
        var aspect = viewport_width / viewport_height;
        var top = margins.y;
        var bottom = margins.height;
        var left = margins.x;
        var right = margins.width;
        
        if( size_ratio <= aspect )
        {
            var resolution_heightratio = application_screen_width / viewport_width;
            var height = Mathf.Abs( application_screen_height - ( viewport_height * resolution_heightratio ) ) * 0.5f;
            var final_bottom = bottom * resolution_heightratio + height;
            var final_top = top * resolution_heightratio + height;
            var final_left = left * resolution_heightratio;
            var final_right = right * resolution_heightratio;
            return new Rect( final_left, final_top, final_right, final_bottom );
        }else
        {
            var resolution_widthratio = application_screen_height / viewport_height;
            var width = Mathf.Abs( application_screen_width - ( viewport_width * resolution_widthratio ) ) * 0.5f;
            var final_bottom = bottom * resolution_widthratio;
            var final_top = top * resolution_widthratio;
            var final_left = left * resolution_widthratio + width;
            var final_right = right * resolution_widthratio + width;
            return new Rect( final_left, final_top, final_right, final_bottom );
        }
    }
    
    /// <summary>
    /// Returns coordinates centred on the screen middle in aeViewPort design units; for example,
    /// viewport x 0.75 with width 640 gives 160. A null camera returns the input.
    /// </summary>
    public static Vector3 GetPositionToScreen( Camera camera, Vector3 world_position )
    {
    	if( camera == null ) return world_position;
    	Vector3 screen_position = camera.WorldToViewportPoint( world_position );
    	
    	return new Vector3( ( screen_position.x - 0.5f ) * aeViewPort.GetScreenWidth(), 
    						( screen_position.y - 0.5f ) * aeViewPort.GetScreenHeight(), 
    						screen_position.z );
    }
    
    /// <summary>
    /// デバイスの画面サイズをワールド座標に合わせるための行列取得
    /// </summary>
    public static Matrix4x4 GetScreenMatrix( float width, float height )
    {
		float scale = 1.0f;
		float offset_x = 0.0f;
		float offset_y = 0.0f;

		// If width is the tighter axis, the scale comes from width and the content is centred
		// vertically; otherwise it comes from height. Example: 640x1136 on 1080x1920 gives scale
		// 1.6875 and offset_y 1.5.
		if ( width / aeUnityEngine.aeScreen.GetWidth() > height / aeUnityEngine.aeScreen.GetHeight() ) 
		{
			scale = aeUnityEngine.aeScreen.GetWidth() / width;
			offset_y = ( aeUnityEngine.aeScreen.GetHeight() - ( height * scale ) ) * 0.5f;
		}
		else
		{
			scale = aeUnityEngine.aeScreen.GetHeight() / height;
			offset_x = ( aeUnityEngine.aeScreen.GetWidth() - ( width * scale ) ) * 0.5f;
		}

		Vector3 offset_position = new Vector3( offset_x, offset_y, 0.0f );
		Quaternion rotation = Quaternion.identity;
		Vector3 scale_vec3 = new Vector3( scale, scale, 1 );
		
		return Matrix4x4.TRS( offset_position, rotation, scale_vec3 );
    }
}
