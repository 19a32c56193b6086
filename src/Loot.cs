using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Loot : MonoBehaviour
{

    private Level level;
    private PlayerCarMovement player;
    private GameObject lootUI;
    public GameObject ArrowTemplate;
    private GameObject arrow;

    public int Amount = 500;
    private float lootDisplayRadius = 200.0f;
    private float rotationSpeed = 100;

    /// <summary>
    /// Reference to the LootSpawn behind this instance. 
    /// Needed in order to respawn.
    /// </summary>
    /// <value>The loot spawn point.</value>
    public LootSpawn LootSpawnPoint { get; set; }

    void Awake()
    {
        level = Level.SelfLevel;
        player = level.PlayerCar.CarMovement;
        lootUI = level.LootUI;
        level.Loot.Add(this);
    }

    void Start()
    {
        if (lootUI.activeInHierarchy)
        {
            arrow = Instantiate(ArrowTemplate);
            arrow.transform.SetParent(lootUI.transform); // set Parent for local coordinates
            arrow.transform.localPosition = Vector3.zero;
            arrow.transform.localScale = Vector3.one * 0.5f;
        }

        LootSpawnPoint = transform.parent.GetComponent<LootSpawn>();
    }

    void Update()
    {
        if (player != null)
        {
            transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime); // rotate the Loot
            if (arrow == null)
            {
                return;
            }

            // if Loot is to close...
            if (Vector3.Distance(player.transform.position, transform.position) < 40) // veriable for min distance
            {
                arrow.GetComponent<Image>().color = Color.clear;
            }
            else
            {
                arrow.GetComponent<Image>().color = Color.white;

                var distVector = transform.position - player.transform.position;
                float distance = distVector.magnitude;
                var normalizedVector = distVector / distance;
                // rotate Arrow
                Quaternion q = Quaternion.FromToRotation(Vector3.up,
                    new Vector2(normalizedVector.x, normalizedVector.z));
                arrow.transform.localPosition = new Vector2(normalizedVector.x, normalizedVector.z) * lootDisplayRadius;
                arrow.transform.localRotation = q;
                arrow.transform.Rotate(Vector3.forward, -45); // adjust the shape of the triangle
            }

        }
    }

    /// <summary>
    /// This function is called after it was collected by the player.
    /// It destroys its UI arrow and itself and tells its LootSpawn predecessor
    /// to spawn a cop.
    /// </summary>
    public void Collect()
    {
        LootSpawnPoint.SpawnCop();
        if (arrow != null)
        {
            Destroy(arrow.gameObject);
        }
        level.Loot.Remove(this);
        Destroy(gameObject);
    }

}
