/*
 * Drives one scoreboard frame: a frame number label, one cell per shot and an optional total cell,
 * each holding a score string.
 */
using System;
using UnityEngine;

public class FrameScoreManager : MonoBehaviour
{
    private const int _maxPins = 10;
    public BELVONIAText frameNumber;
    public SingleShotScoreManager[] _shotScoreManager;
    public SingleShotScoreManager _totalShotScoreManager;
    /// <summary>
    /// Both getters only log a warning when the field is unassigned and still return it.
    /// </summary>
    public SingleShotScoreManager[] ShotScoreManager
    {
        get
        {
            if (_shotScoreManager == null)
            {
                PolarBowlerUtils.PrintWarning("First Shot Score Manager is null!");
            }
            return _shotScoreManager;
        }
    }

    public SingleShotScoreManager TotalShotScoreManager
    {
        get
        {
            if (_totalShotScoreManager == null)
            {
                PolarBowlerUtils.PrintWarning("Total Shot Score Manager is null!");
            }
            return _totalShotScoreManager;
        }
        set
        {
            _totalShotScoreManager = value;
        }
    }

    /// <summary>
    /// An out-of-range shot number is only logged; execution still reaches the index access below,
    /// which then throws.
    /// </summary>
    public void SetScore(int pShotNumber, string pScore)
    {
        if (pShotNumber >= ShotScoreManager.Length)
        {
            PolarBowlerUtils.PrintError("Index out of bounds in Set Score of Frame Score Manager. Max index: " + ShotScoreManager.Length + " Index received: " + pShotNumber);
        }
        ShotScoreManager[pShotNumber].SetScore(pScore);
    }

    /// <summary>
    /// Writes nothing when no total cell is assigned; GetTotalScore below has no such check and
    /// reads the cell directly.
    /// </summary>
    public void SetTotalScore(string pScore)
    {
        if (TotalShotScoreManager)
        {
            TotalShotScoreManager.SetScore(pScore);
        }
    }

    public void SetFrameNumber(int pNumber)
    {
        frameNumber.Text = pNumber.ToString();
    }

    /// <summary>
    /// Uses the same bound check and message text as SetScore.
    /// </summary>
    public string GetScore(int pShotNumber)
    {
        if (pShotNumber >= ShotScoreManager.Length)
        {
            PolarBowlerUtils.PrintError("Index out of bounds in Set Score of Frame Score Manager. Max index: " + ShotScoreManager.Length + " Index received: " + pShotNumber);
        }
        return ShotScoreManager[pShotNumber].GetScore();
    }

    public string GetTotalScore()
    {
        return TotalShotScoreManager.GetScore();
    }
}
