using UnityEngine;

/// <summary>
/// Defines a class that provides functionality for obtaining crates using our crate mechanic
/// </summary>
public interface CratePrize
{
	/// <summary>
	/// Per-prize probability, in a range between from 0.0f to 1.0f
	/// </summary>
	float ProbabilityOfAppearance { get; set; }

	/// <summary>
	/// Returns the crate prize naration message
	/// </summary>
	string CratePrizeMessage();

	/// <summary>
	/// Adds the prize to the player's inventory
	/// </summary>
	/// <param name="player">The player.</param>
	void AddToPlayerInventory(Player player);

	/// <summary>
	/// Sets the prize texture.
	/// </summary>
	/// <param name="pRend">The renderer that shows the prize.</param>
	void SetPrizeTexture(Renderer pRend);
}
