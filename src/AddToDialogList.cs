using UnityEngine;



/// <summary>
/// ダイアログをリストに追加して、非表示にする。
/// このスクリプトを要素として持たせることが望ましい
/// </summary>
public class AddToDialogList : MonoBehaviour
{
	/// <summary>
	/// ダイアログを生成し、リストに格納
	/// </summary>
	void Awake()
	{
		UIController.AddDialog(this.gameObject);
		this.gameObject.SetActive(false);
	}
}
