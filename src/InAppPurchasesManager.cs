using UnityEngine;

// scripts manager
public class InAppPurchasesManager : MonoBehaviour {
}
