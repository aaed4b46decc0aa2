/*
 * Chooses the UI Selectable to move to when navigating down, left, right or up. Each CustomFind
 * method reads the source's navigation mode: a matching axis flag runs a scored search, while the
 * explicit flag returns the assigned neighbour, or, when that neighbour is inactive or not
 * interactable, Unity's own FindSelectableOn lookup from it. The four FindCloser wrappers hand
 * FindCloserSelectable a direction, a start point on the source's edge and a filter keeping only
 * rects lying past that edge.
 */
using System;
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI
{
    public static class SelectableSelectionUtility
    {
        /// <summary>
        /// Scores each active, interactable, non-ignored Selectable passing Condition as its
        /// Distance to the start point times (1 + angle off direction / 90), and returns the lowest
        /// score. Example: an item at distance 100 dead ahead scores 100, while one at distance 80
        /// but 45 degrees off scores 80 × 1.5 = 120, so the first wins.
        /// </summary>
        public static Selectable FindCloserSelectable(Selectable source, Vector2 direction, Func<Rect, Vector2> GetPosition, Func<Rect, Rect, bool> Condition)
        {
            Selectable closestSelectable = null;

            Rect source_rect = (source.transform as RectTransform).WorldSpaceRect();
            var position = GetPosition(source_rect);

            // The zero start never matters, since the null check accepts the first candidate
            // whatever its score.
            var closerDistance = 0f;

            // The source itself is in this array too, but each wrapper's Condition rejects it,
            // because its rect never lies past its own edge.
            foreach (Selectable selectable in Selectable.allSelectablesArray)
            {
                if (selectable.isActiveAndEnabled && selectable.interactable)
                {
                    if (selectable is ICanIgnoreSelection && (selectable as ICanIgnoreSelection).IgnoreSelection)
                        continue;

                    Rect item_rect = (selectable.transform as RectTransform).WorldSpaceRect();
                    if (Condition(source_rect, item_rect))
                    {
                        var distance = item_rect.Distance(position);

                        //find the closest of allways keep closest distance closer from a certain angle
                        var delta = item_rect.NearestPoint(position) - position;
                        delta.Normalize();
                        float angle = Vector2.Angle(direction, delta);
                        // Angle runs 0 to 180 degrees, so these two steps give a factor from 1
                        // straight ahead to 3 straight behind.
                        angle /= 90;
                        angle++;

                        distance *= angle;
                        // Strict less-than keeps the earlier candidate on a tie; null comes back
                        // when nothing qualifies.
                        if (closestSelectable == null || distance < closerDistance)
                        {
                            closestSelectable = selectable;
                            closerDistance = distance;
                        }
                    }
                }
            }
            return closestSelectable;
        }

        public static Selectable FindCloserSelectableOnDown(this Selectable source)
        {
            Vector2 direction = new Vector2(0, -1);
            // Search starts from the middle of the source's bottom edge.
            Func<Rect, Vector2> GetPosition = (sourceRect) => { return new Vector2(sourceRect.center.x, sourceRect.yMin); };
            // Example: a source spanning y 100 to 200 (center 150) accepts an item spanning 40 to
            // 120, since 120 < 150 and its center 80 < 100, but rejects one spanning 80 to 160.
            Func<Rect, Rect, bool> Condition = (sourceRect, itemRect) => { return itemRect.yMax < sourceRect.center.y && itemRect.center.y < sourceRect.yMin; };

            return FindCloserSelectable(source, direction, GetPosition, Condition);
        }

        public static Selectable FindCloserSelectableOnLeft(this Selectable source)
        {
            Vector2 direction = new Vector2(-1, 0);
            Func<Rect, Vector2> GetPosition = (sourceRect) => { return new Vector2(sourceRect.xMin, sourceRect.center.y); };
            Func<Rect, Rect, bool> Condition = (sourceRect, itemRect) => { return itemRect.xMax < sourceRect.center.x && itemRect.center.x < sourceRect.xMin; };

            return FindCloserSelectable(source, direction, GetPosition, Condition);
        }

        public static Selectable FindCloserSelectableOnRight(this Selectable source)
        {
            Vector2 direction = new Vector2(1, 0);
            // Right requires the item's left side beyond the source center and its center beyond
            // the source's right edge.
            Func<Rect, Vector2> GetPosition = (sourceRect) => { return new Vector2(sourceRect.xMax, sourceRect.center.y); };
            Func<Rect, Rect, bool> Condition = (sourceRect, itemRect) => { return itemRect.xMin > sourceRect.center.x && itemRect.center.x > sourceRect.xMax; };

            return FindCloserSelectable(source, direction, GetPosition, Condition);
        }

        public static Selectable FindCloserSelectableOnUp(this Selectable source)
        {
            Vector2 direction = new Vector2(0, 1);
            Func<Rect, Vector2> GetPosition = (sourceRect) => { return new Vector2(sourceRect.center.x, sourceRect.yMax); };
            Func<Rect, Rect, bool> Condition = (sourceRect, itemRect) => { return itemRect.yMin > sourceRect.center.y && itemRect.center.y > sourceRect.yMax; };

            return FindCloserSelectable(source, direction, GetPosition, Condition);
        }

        public static Selectable CustomFindSelectableOnDown(this Selectable source)
        {
            // Automatic mode contains both axis flags, so it also takes the scored search.
            if (source.navigation.mode.HasFlag(Navigation.Mode.Vertical))
                return FindCloserSelectableOnDown(source);
            if (source.navigation.mode.HasFlag(Navigation.Mode.Explicit))
            {
                if (source.navigation.selectOnDown != null)
                {
                    var selectable = source.navigation.selectOnDown;
                    if (selectable.isActiveAndEnabled && selectable.interactable)
                        return selectable;
                    // An unusable neighbour hands off to Unity's built-in lookup from that
                    // neighbour, not to the scored search.
                    return selectable.FindSelectableOnDown();
                }
            }
            // None mode, or explicit mode with no assigned target, yields null.
            return null;
        }

        public static Selectable CustomFindSelectableOnLeft(this Selectable source)
        {
            if (source.navigation.mode.HasFlag(Navigation.Mode.Horizontal))
                return FindCloserSelectableOnLeft(source);
            if (source.navigation.mode.HasFlag(Navigation.Mode.Explicit))
            {
                if (source.navigation.selectOnLeft != null)
                {
                    var selectable = source.navigation.selectOnLeft;
                    if (selectable.isActiveAndEnabled && selectable.interactable)
                        return selectable;
                    return selectable.FindSelectableOnLeft();
                }
            }
            return null;
        }

        public static Selectable CustomFindSelectableOnRight(this Selectable source)
        {
            if (source.navigation.mode.HasFlag(Navigation.Mode.Horizontal))
                return FindCloserSelectableOnRight(source);
            if (source.navigation.mode.HasFlag(Navigation.Mode.Explicit))
            {
                if (source.navigation.selectOnRight != null)
                {
                    var selectable = source.navigation.selectOnRight;
                    if (selectable.isActiveAndEnabled && selectable.interactable)
                        return selectable;
                    return selectable.FindSelectableOnRight();
                }
            }

            return null;
        }

        public static Selectable CustomFindSelectableOnUp(this Selectable source)
        {
            if (source.navigation.mode.HasFlag(Navigation.Mode.Vertical))
                return FindCloserSelectableOnUp(source);
            if (source.navigation.mode.HasFlag(Navigation.Mode.Explicit))
            {
                if (source.navigation.selectOnUp != null)
                {
                    var selectable = source.navigation.selectOnUp;
                    if (selectable.isActiveAndEnabled && selectable.interactable)
                        return selectable;
                    return selectable.FindSelectableOnUp();
                }
            }
            return null;
        }
    }
}
