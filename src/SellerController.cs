/*
 * Sells each resource that arrives by adding value times quantity to Economy, then destroys it.
 */
using UnityEngine;

public class SellerController : MonoBehaviour
{
    private Economy economy;

    private void Start() {
        economy = GameObject.Find("Game").GetComponent<Economy>();
    }
    private void Update() {
        
    }
    private void SellResource(Resource resource) {
        // Value 5 with quantity 3 adds 15.
        economy.AddValue(resource.value*resource.quantity, "TO_AVG");
    }

    private void Collided(Collider2D col) {
        SellResource(col.GetComponent<ResourceController>().resource);
        Destroy(col.gameObject);
    }
}
