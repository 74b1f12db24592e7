/*
 * Shows a progress step by swapping the image to the sprite at that index; an index below zero or
 * past the last sprite throws IndexOutOfRangeException.
 */
using UnityEngine;
using UnityEngine.UI;

namespace InitialConfig
{
	/// <summary>
	/// プログレスバークラス
	/// </summary>
	public class ProgressView : MonoBehaviour
	{
		[SerializeField] private Image progressImage;
		[SerializeField] private Sprite[] progressSprites;

		public void SetProgress(int progress)
		{
			if(progress < 0 || progress >= progressSprites.Length)
			{
				throw new System.IndexOutOfRangeException("進捗画像インデックスErrorです。");
			}

			progressImage.sprite = progressSprites[progress];
		}
    }
}
