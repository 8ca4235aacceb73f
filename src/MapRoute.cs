/*
 * Lays a dotted line between two points in this object's local space. Init clears earlier dots,
 * trims the segment by a margin at each end and spaces the dots evenly around the trimmed
 * segment's midpoint. Clear destroys the dots and resets both lists.
 */
using System.Collections.Generic;
using UnityEngine;

//マーカー間を繋ぐ各点を作成するスクリプト
[RequireComponent(typeof(RectTransform))]
public class MapRoute : MonoBehaviour
{
    [SerializeField] GameObject m_routeDotPrefab;

    List<Vector2> m_points = new List<Vector2>();
    List<GameObject> m_dots = new List<GameObject>();

    public void Init(Vector2 startPos, Vector2 endPos, float startMargin, float endMargin, float dotDistance, GameObject dotPrefab = null)
    {
        Clear();

        if (dotPrefab != null)
        {
            m_routeDotPrefab = dotPrefab;
        }

        var direction = (endPos - startPos).normalized;
        var totalDistance = (endPos - startPos).magnitude;

        if (totalDistance < startMargin + endMargin)
        {
            // When the margins overlap, one dot sits at the margins' ratio: with start 0, end 10
            // and margins 8 and 4 it lands 8/12 of the way along, about 6.67.
            m_points.Add(Vector2.Lerp(startPos, endPos, startMargin / (startMargin + endMargin)));
        }
        else
        {
            startPos += direction * startMargin;
            endPos -= direction * endMargin;
            totalDistance -= startMargin + endMargin;

            var num = Mathf.CeilToInt(totalDistance / dotDistance);
            var length = Mathf.Max(num - 1, 0) * dotDistance;

            // Centring the run spreads any leftover equally at both ends: 80 units left with
            // dotDistance 15 gives 6 dots spanning 75, starting 37.5 before the midpoint.
            var pos = (startPos + endPos) / 2 - direction * length / 2;

            for (var i = 0; i < num; ++i)
            {
                m_points.Add(pos + direction * dotDistance * i);
            }
        }

        m_points.ForEach(it =>
        {
            var dot = Instantiate(m_routeDotPrefab, this.transform, false) as GameObject;
            dot.transform.localPosition = it;
            // Scale is forced to one so the dots keep the prefab's intended size whatever the
            // parent is.
            dot.transform.localScale = Vector3.one;
            m_dots.Add(dot);
        });

    }

    public void Clear()
    {
        if (m_dots != null)
        {
            m_dots.ForEach(it => { DestroyObject(it.gameObject); });
        }

        m_points = new List<Vector2>();
        m_dots = new List<GameObject>();
    }
}
