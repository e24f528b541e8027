/*
 * Keeps its GameObject across scene loads when the inspector flag dontDestoryOnLoad is enabled.
 */
using UnityEngine;

namespace Utage
{
	//激しく必要な時に作る
	public class DontDestoryOnLoad : MonoBehaviour
	{
		[SerializeField] bool dontDestoryOnLoad = false;

		void Awake()
		{
			if (dontDestoryOnLoad)
			{
				DontDestroyOnLoad(gameObject);
			}
		}
	}
}
