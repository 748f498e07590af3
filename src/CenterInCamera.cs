/*
 * Moves this object to the UI ball camera's world height and keeps its own x and z.
 */
using UnityEngine;

public class CenterInCamera : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        AdjustManually();
   
	}

    public void AdjustManually()
    {
        Vector3 wordPosition = Game.Config.uiBallCamera.transform.position;
        float cameraHalfHeight = wordPosition.y;

        this.transform.position = new Vector3(this.transform.position.x, cameraHalfHeight, this.transform.position.z);
    }
	
}
