/*
 * Marks a point where Level places loot or zombie groups. When loot placed here is collected,
 * SpawnCop creates a cop car at this point one second later under the DynamicGroup object, except
 * in Training.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LootSpawn : MonoBehaviour
{

    public GameObject CopTemplate;
    private bool _isTraining;

    void Awake()
    {
        _isTraining = Level.SelfLevel.CurrentDifficultyLevel == 0;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.5f);
    }

    public void SpawnCop()
    {
        if (!_isTraining)
        {
            StartCoroutine(spawnCop());
        }
    }

    private IEnumerator spawnCop()
    {
        yield return new WaitForSeconds(1);
        GameObject car = Instantiate(CopTemplate, transform.position, transform.rotation) as GameObject;
        car.transform.SetParent(GameObject.Find("DynamicGroup").transform);
    }
}
