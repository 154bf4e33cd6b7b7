/*
 * Places one secret sprite as a child of this object. The id at index currentSecretId of
 * GlobalObject.secretIdList picks a prefab from prefabSecretList. That prefab is instantiated,
 * reset to this object's local origin with unit scale and no rotation, and given this sprite's
 * sorting order and color so it draws like its parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class Secret : MonoBehaviour
{
    [SerializeField]
    public List<GameObject> prefabSecretList;
    public int currentSecretId;

    // Use this for initialization
    void Start () {
        int secretId = GlobalObject.Instance.secretIdList[currentSecretId];
        GameObject prefab = (GameObject)Instantiate(prefabSecretList[secretId], Vector3.zero, Quaternion.identity);
        prefab.transform.parent = gameObject.transform;
        prefab.transform.localScale = Vector3.one;
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localRotation = Quaternion.identity;
        prefab.GetComponent<SpriteRenderer>().sortingOrder = gameObject.GetComponent<SpriteRenderer>().sortingOrder;
        prefab.GetComponent<SpriteRenderer>().color = gameObject.GetComponent<SpriteRenderer>().color;
	}
}
