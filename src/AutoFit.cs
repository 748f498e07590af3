/*
 * Adjusts this camera once at start on screens above 1080 by 1920, raising it by the height-width
 * difference over 200 and, in landscape, sizing it from the width.
 */
using UnityEngine;

public class AutoFit : MonoBehaviour
{

    void Start()
    {
        Camera _camera;
        _camera = GetComponent<Camera>();
		var _screenWidth = BallGameDefine.screenWidth;
		var _screenHeight = BallGameDefine.screenHeight;
        if (_screenWidth > 1080 || _screenHeight > 1920)
        {
			float _offsetPosition = 0;
			if(_screenHeight < _screenWidth)
			{
				// For example, 2400 by 1080 gives an orthographic size of 12 and a raise of 6.6.
				_camera.orthographicSize = _screenWidth / 200f;
				_offsetPosition = ((float)_screenWidth - (float)_screenHeight) / 200f;
			}
			else
			{
				_offsetPosition = ((float)_screenHeight - (float)_screenWidth) / 200f;
			}
			_camera.transform.localPosition = new Vector3(_camera.transform.localPosition.x,
				_camera.transform.localPosition.y + _offsetPosition,0);
        }
    }

}
