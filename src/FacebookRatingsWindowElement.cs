/*
 * Represents one leaderboard row. Initialize writes the place, score and name into its labels,
 * keeps the score, name and id as read-only properties, and replaces the picture only when one is
 * given.
 */
using UnityEngine;

public class FacebookRatingsWindowElement : MonoBehaviour
{
	public int Score { get; private set; }
	public string Name { get; private set; }
	public string Id { get; private set; }
	public UITexture Picture { get; private set; }

	public UILabel PlaceLabel;
	public UILabel ScoreLabel;
	public UILabel NameLabel;
	public UITexture PictureTexture;

	public void Initialize(int place, int score, string name, string id, Texture picture = null)
	{
		PlaceLabel.text = place.ToString();
		Score = score;
		ScoreLabel.text = Score.ToString();
		NameLabel.text = Name = name ;
		Id = id;
		if (picture != null)
		{
			PictureTexture.mainTexture = picture;
		}
	}
}
