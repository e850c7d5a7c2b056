/*
 * Lays out up to ten icons in one horizontal row, with slot i placed at local x = -294 + 40 * i
 * and y = -350. Icons are either appended at the next free slot or put into the slot matching a
 * given x. Removing by x shifts every later icon one slot left, so the row stays packed. Callers
 * identify an icon only by its current localPosition.x.
 */
using UnityEngine;

public class DRShieldSkillIconPositionManager {
    private const float IconMinX = -294;
    private const float IconY = -350;
    private const float Space = 40;
    private const int MaxNum = 10;

    /// <summary>
    /// Pairs a slot index with a transform and moves the transform whenever the index changes.
    /// </summary>
    private class Position {
        public int Index { get; private set; }
        public Transform MyTransform { get; private set; }

        public Position(int index, Transform transform) {
            this.MyTransform = transform;
            this.Move(index);
        }

        public void Move(int index) {
            this.Index = index;
            this.MyTransform.localPosition = new Vector3(IconMinX + Space * this.Index, IconY);
        }
    }

    /// <summary>
    /// One past the last occupied slot.
    /// </summary>
    private int Head;
    private Position[] Positions = new Position[MaxNum];

    public void Add(Transform transform) {
        // Once ten icons are placed, further icons are not positioned at all.
        if (MaxNum <= this.Head) {
            return;
        }

        this.Positions[this.Head] = new Position(this.Head, transform);
        ++this.Head;
    }

    /// <summary>
    /// Slots between the old Head and the new index stay null, and Remove skips nulls while
    /// shifting.
    /// </summary>
    public void Add(Transform transform, float x) {
        int index = this.ConvXToIndex(x);
        if(this.Head <= index) {
            this.Head = index + 1;
        }
        this.Positions[index] = new Position(index, transform);
    }

    public void Remove(float x) {
        int index = this.ConvXToIndex(x);
        // Example: with Head 3, removing x -254 (slot 1) sets Head to 2, moves slot 2 into slot 1
        // at x -254, and clears slot 2.
        --this.Head;
        for (int j = index; j < this.Head; ++j) {
            this.Positions[j] = this.Positions[j + 1];
            if (this.Positions[j] != null) {
                this.Positions[j].Move(j);
            }
        }
        this.Positions[this.Head] = null;
    }

    private int ConvXToIndex(float x) {
        // Truncates toward zero: x -214 gives 80 / 40 = 2, while an x slightly below -214 gives 1.
        return (int)((x - IconMinX) / Space);
    }
}
