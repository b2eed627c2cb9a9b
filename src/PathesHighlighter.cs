/*
 * Draws dotted paths on the map toward the work point at each path's target, and makes the
 * obstacles along those paths blink, then returns everything to rest. HighlightPathes clears
 * earlier state with Reset and hands each path to HighlightPath. HighlightPath reuses or creates
 * pooled dot sprites, records each obstacle renderer and its starting color in two parallel lists,
 * and restarts the animateHighlight coroutine. That coroutine shrinks the active dots and blends
 * the obstacle colors for highlightTime, then calls Reset, which hides the dots and restores the
 * recorded colors.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
    public class PathesHighlighter : wqLocalSingletonBehaviour<PathesHighlighter>
    {
        /// <summary>
        /// Template for a path dot; it needs a tk2dSprite component, because the pool keeps only
        /// that component.
        /// </summary>
        public GameObject prefab_PathPoint;
        /// <summary>
        /// Pool of dots. An inactive dot counts as free and is reused before a new one is made, so
        /// the list only grows.
        /// </summary>
        List<tk2dSprite> pathPoints = new List<tk2dSprite>();
        public float highlightTime = 2f;
        /// <summary>
        /// Number of full blinks over highlightTime; with 3, animateHighlight makes three fade-in
        /// and fade-out cycles.
        /// </summary>
        public float obstacleBlinkTimes = 3f;
        public Color obstacleBlinkColor = Color.red;

        /// <summary>
        /// Parallel lists: curObstacles_startColor[i] holds the color that curObstacles[i] had when
        /// it was recorded, so entries are added in pairs and cleared together. The elements are
        /// tk2dBaseSprite or Renderer types, and they are typed as Object so that both kinds fit.
        /// </summary>
        List<Object> curObstacles = new List<Object>();
        List<Color> curObstacles_startColor = new List<Color>();
        
        public void HighlightPathes(List<PathInfo> pathes)
        {
            Reset();

            if (pathes == null)
                return;

            // Each HighlightPath call stops the running coroutine and starts a new one, so after
            // the loop a single animation, with its timer at zero, drives the dots and obstacles
            // of all these paths.
            foreach(var p in pathes)
                HighlightPath(p);
        }

        /// <summary>
        /// Handle of the running animateHighlight coroutine, or null when none is running; Reset
        /// and HighlightPath use it to stop the animation.
        /// </summary>
        IEnumerator highlightingCoroutine;
        float curHighlightTime;

        public void Reset()
        {
            if (highlightingCoroutine != null)
            {
                StopCoroutine(highlightingCoroutine);
                highlightingCoroutine = null;
            }

            // Scale goes back to one because animateHighlight shrinks dots toward zero; without
            // this, a reused dot would show at the shrunken size.
            pathPoints.Do(a => {
                a.scale = Vector3.one;
                a.gameObject.SetActive(false);
            });

            // SpriteRenderer is tested before the general Renderer branch because a sprite
            // renderer's tint is its color property, not its material color.
            for (int i = curObstacles.Count - 1; i >= 0; i--)
            {
                if (curObstacles[i] is tk2dBaseSprite)
                    (curObstacles[i] as tk2dBaseSprite).color = curObstacles_startColor[i];
                else if (curObstacles[i] is SpriteRenderer)
                    (curObstacles[i] as SpriteRenderer).color = curObstacles_startColor[i];
                else if (curObstacles[i] is MeshRenderer)
                    (curObstacles[i] as MeshRenderer).material.color = curObstacles_startColor[i];
                else if (curObstacles[i] is SkinnedMeshRenderer)
                    (curObstacles[i] as SkinnedMeshRenderer).material.color = curObstacles_startColor[i];
                else if (curObstacles[i] is Renderer)
                    (curObstacles[i] as Renderer).material.color = curObstacles_startColor[i];
            }
            curObstacles.Clear();
            curObstacles_startColor.Clear();
        }

        /// <summary>
        /// Adds one path to the current highlight without clearing earlier ones, so several paths
        /// can stack.
        /// </summary>
        public void HighlightPath(PathInfo aPath)
        {
            // The animation is only stopped, not reset, so dots and obstacles recorded by earlier
            // calls stay until the new animation ends.
            if (highlightingCoroutine != null)
                StopCoroutine(highlightingCoroutine);

            var path = new PathInfo(aPath);
            // Any obstacle entries added beyond this count belong to this path and turn its dots
            // red.
            int obstaclesBefore = curObstacles.Count;

            WorkPoint p = null; 
            var lastObj = path[path.Count - 1].PointObjects.FirstOrDefault(a => a is BaseMapObject) as BaseMapObject;

            // A one-point path looks for a work point near that same point. Longer paths look near
            // the second-to-last point, the one the worker arrives from.
            if (path.Count == 1)
                p = lastObj.GetClosestFreeWorkPoint(path[0].PointPosition, ResourceType.Res_Worker);
            else
            {
                // Any exception from the lookup logs an error and leaves this path undrawn.
                try
                {
                    p = lastObj.GetClosestFreeWorkPoint(path[path.Count - 2].PointPosition, ResourceType.Res_Worker);
                }
                catch
                {
                    Debug.LogError("Cant find path");
                    return;
                }
                //avoiding the case when i step on the back out point
                path.RemoveAt(path.Count - 1);
            }

            // The chosen work point becomes the path's new end. It takes x and y from the work
            // point's visual transform and z from the first path point.
            PathPoint workPoint = new PathPoint();
            workPoint.PointPosition = new Vector3(p.visualPoint.position.x, p.visualPoint.position.y, path[0].PointPosition.z);
            path.Add(workPoint);

            // Each segment from point i to point i+1 gets dots. The last point starts no segment,
            // so the work point itself gets no dot.
            for (int i = 0; i < path.Count - 1; i++)
            {
                var p1 = path[i].PointPosition;
                var p2 = path[i + 1].PointPosition;

                if (path[i].IsObstaclePoint)
                {
                    // Takes the first object on the point that matches any of these tests,
                    // including an inactive portal or an unrestored cableway. What gets recorded
                    // depends on the object's kind: a path-blocker renderer, a unit model's
                    // skinned meshes, all child sprite renderers, or the object's own sprite.
                    var curObsObject = path[i].PointObjects.FirstOrDefault(a => a.IsObstacle || a.IsEnemyUnit || a.IsResource || a.IsObst_Bees || (a is Portal && !(a as Portal).isActivated) || (a is Cableway && !(a as Cableway).isRestore) );
                    if (curObsObject != null)
                    {
                        if (curObsObject.IsSleepyhead)
                        {
                            curObstacles.Add((curObsObject as Sleepyhead).renderer_pathBlocker);
                            curObstacles_startColor.Add((curObsObject as Sleepyhead).renderer_pathBlocker.material.color);
                        }
                        else if (curObsObject.IsFern)
                        {
                            curObstacles.Add((curObsObject as Obstacle).renderer_pathBlocker);
                            curObstacles_startColor.Add((curObsObject as Obstacle).renderer_pathBlocker.material.color);
                        }
                        else if (curObsObject.IsEnemyUnit || curObsObject.IsHumanWarrior)
                        {
                            var curUnit = curObsObject.GetComponentInChildren<Unit>();
                            if (curUnit)
                            {
                                var renderes = curUnit.modelTransfrom.GetComponentsInChildren<SkinnedMeshRenderer>();
                                for (int r = 0; r < renderes.Length; r++)
                                {
                                    curObstacles_startColor.Add(renderes[r].material.color);
                                    curObstacles.Add(renderes[r]);
                                }
                            }
                        }
                        else if (curObsObject.IsObst_Bees || curObsObject.IsHumanWarrior || curObsObject.IsCatapult)
                        {
                            var renderes = curObsObject.GetComponentsInChildren<SpriteRenderer>();
                            for (int r = 0; r < renderes.Length; r++)
                            {
                                curObstacles_startColor.Add(renderes[r].color);
                                curObstacles.Add(renderes[r]);
                            }
                        }
                        else
                        {
                            curObstacles_startColor.Add(curObsObject.spriteObject.color);
                            curObstacles.Add(curObsObject.spriteObject);
                        }

                    }
                }

                // Dots are spaced about one hex apart. For example, a segment 2.6 hex sizes long
                // rounds to 3, giving dots at p1 and at one third and two thirds of the way. A
                // segment under half a hex rounds to 0 and is raised to 1, so p1 still gets a dot
                // and the division below never divides by zero.
                int pointsDistrib = Mathf.RoundToInt(Vector3.Distance(p1, p2) / PathInfo.HEX_SIZE);
                if (pointsDistrib == 0)
                    pointsDistrib = 1;

                Vector3 addVector = (p2 - p1) / pointsDistrib;

                for (int j = 0; j < pointsDistrib; j++)
                {
                    Vector3 divPoint = p1 + addVector * j;

                    tk2dSprite curPoint = pathPoints.FirstOrDefault(a => !a.gameObject.activeSelf);
                    if (curPoint == null)
                    {
                        curPoint = Instantiate(prefab_PathPoint).GetComponent<tk2dSprite>();
                        curPoint.transform.parent = transform;

                        pathPoints.Add(curPoint);
                    }

                    // Once this path has recorded an obstacle, the dots of that segment and of
                    // every later segment use the red sprite. The swap works by replacing the word
                    // in the current sprite's name.
                    if (curObstacles.Count > obstaclesBefore)
                        curPoint.SetSprite(curPoint.CurrentSprite.name.Replace("green", "red"));
                    else
                        curPoint.SetSprite(curPoint.CurrentSprite.name.Replace("red", "green"));

                    curPoint.gameObject.SetActive(true);
                    // Dots take this object's z rather than the path point's, so all dots share
                    // one depth.
                    curPoint.transform.position = new Vector3(divPoint.x, divPoint.y, transform.position.z);
                }
            }

            highlightingCoroutine = animateHighlight();
            StartCoroutine(highlightingCoroutine);
        }

        IEnumerator animateHighlight()
        {
            curHighlightTime = 0;
            // Half of one blink, as a fraction of the whole animation. With obstacleBlinkTimes 3
            // this is 1/3/2 ≈ 0.167; PingPong then rises from 0 to 0.167 and falls back over each
            // 0.333 of value.
            float blinkDelta = 1 / obstacleBlinkTimes / 2;
            Color sleepyHeadBlinkColor = obstacleBlinkColor;
            // Renderer-based obstacles blend toward the blink color with its alpha capped at 0.5,
            // while tk2d sprites use the full obstacleBlinkColor.
            sleepyHeadBlinkColor.a = Mathf.Min(sleepyHeadBlinkColor.a, 0.5f);

            while (curHighlightTime < highlightTime)
            {
                curHighlightTime += AppTimer.I.gameDTime;
                float value = curHighlightTime / highlightTime;

                // Dots shrink linearly. With highlightTime 2, after 1 unit of gameDTime the value
                // is 0.5 and each active dot is at half size.
                var curScale = Vector3.one * (1f - value);

                pathPoints.Where(a => a.gameObject.activeSelf).Do(a => {
                    a.scale = curScale;
                });

                var alpha = Mathf.PingPong(value, blinkDelta);
                // Dividing by blinkDelta stretches the 0 to blinkDelta range into 0 to 1, for use
                // as the Lerp factor.
                alpha = alpha / blinkDelta;

                for (int i = 0; i < curObstacles.Count; i++)
                {
                    // Unity's overloaded null test also skips objects destroyed since they were
                    // recorded.
                    if (curObstacles[i] != null)
                    {
                        if (curObstacles[i] is SpriteRenderer)
                            (curObstacles[i] as SpriteRenderer).color = Color.Lerp(curObstacles_startColor[i], sleepyHeadBlinkColor, alpha);
                        else if (curObstacles[i] is Renderer)
                            (curObstacles[i] as Renderer).material.color = Color.Lerp(curObstacles_startColor[i], sleepyHeadBlinkColor, alpha);

                        else
                            (curObstacles[i] as tk2dBaseSprite).color = Color.Lerp(curObstacles_startColor[i], obstacleBlinkColor, alpha);
                    }
                }
                yield return true;
            }

            // Hides the dots and restores the original obstacle colors when the time runs out.
            Reset();
        }
    }
}
