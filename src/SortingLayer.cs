/*
 * Applies a sorting layer name and order to every Renderer on this GameObject, both on Awake and
 * whenever the inspector values change.
 */
using UnityEngine;

public class SortingLayer : MonoBehaviour
{
    [SerializeField] int orderInLayer;
    [SerializeField] string layerName = "Default";

    void Awake()
    {
        this.LayerName = layerName;
        this.OrderInLayer = orderInLayer;
    }

    void OnValidate()
    {
        this.LayerName = layerName;
        this.OrderInLayer = orderInLayer;
    }

    public string LayerName
    {
        set
        {
            // Each setter stores the value and pushes it to the renderers found at that moment.
            layerName = value;
            foreach( var render in GetComponents<Renderer>() )
            {
                render.sortingLayerName = layerName;
            }
        }
    }

    public int OrderInLayer
    {
        set
        {
            orderInLayer = value;
            foreach( var render in GetComponents<Renderer>() )
            {
                render.sortingOrder = orderInLayer;
            }
        }
    }
}
