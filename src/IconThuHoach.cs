using UnityEngine;

public class IconThuHoach : MonoBehaviour
	{
	void OnMouseUpAsButton()
		{
		// Taps over UI elements are ignored so the dialog cannot trigger a harvest.
		if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0)){
		transform.parent.SendMessage("thuhoach");
		}
		}
	}
