using UnityEngine;

/// <summary>
/// One cell of a frame on the score strip: the mark of a shot, or the frame's total.
/// </summary>
public class SingleShotScoreManager : MonoBehaviour
{
    public BELVONIAText scoreText;
    private string _score = string.Empty;

    void Awake()
    {
        if (!scoreText)
        {
            scoreText = GetComponent<BELVONIAText>();
        }
    }

    public void SetScore(string score)
    {
        _score = score;
        if (scoreText)
        {
            scoreText.Text = score;
        }
    }

    public string GetScore()
    {
        return _score;
    }
}
