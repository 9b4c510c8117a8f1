/*
 * Has empty Start and Update methods, so attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlopAgainPopPanel : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
