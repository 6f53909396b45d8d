/*
 * Builds a grid of text boxes under parent from a 2D string array. Each row is a new GameObject
 * placed rowHeight lower than the one before, and each cell is a prefab instance placed left to
 * right by column width. The row transforms are returned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class TableHelper
{
    public List<Transform> DrawTable(float[] columnWidths, float rowHeight, TextAnchor[] columnAlignments, string[,] texts, GameObject textPrefab, Transform parent, Vector2 posOffset)
    {
        var pos = new Vector2(0, 0);
        List<Transform> rows = new List<Transform>();

        // texts is indexed [column, row]. Dimension 1 gives the row count, dimension 0 gives the
        // column count, and columnWidths and columnAlignments need at least that many entries.
        for (int y = 0; y < texts.GetLength(1); y++)
        {
            var row = new GameObject("Row " + y).transform;
            row.SetParent(parent, false);
            row.localPosition = pos + posOffset;
            rows.Add(row);

            var rowPos = new Vector3();
            for (int x = 0; x < texts.GetLength(0); x++)
            {
                var box = Object.Instantiate<GameObject>(textPrefab, row, false);

                box.GetComponent<RectTransform>().sizeDelta = new Vector2(columnWidths[x], rowHeight);

                var txt = box.GetComponent<UnityEngine.UI.Text>();
                txt.alignment = columnAlignments[x];
                txt.text = texts[x, y];
                // For example, column widths 100 and 50 place the cells at x 0 and x 100.
                box.transform.localPosition = rowPos;
                rowPos.x += columnWidths[x];
            }

            pos.y -= rowHeight;
        }
        return rows;
    }
}
