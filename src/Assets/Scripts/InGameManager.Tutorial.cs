/*
 * Runs the scripted tutorial for the early levels as a coroutine, and finds the route a piece
 * would take to fall into a board cell. TutorijalMethod dims the screen through tutorialMaterial
 * and shows a hint hand on "Interfejs dodaci_1". It waits on shared state such as movingGems,
 * hammerTutorial, shuffleTutorial and makeTutorial, and switches allowMove so the player can act
 * only during the hint steps. Its branches depend on LoadLevel and tutorijalNededOverride.
 * FindPathToFall starts FindPathToFallRecursion one row past a cell; the recursion builds a
 * '|'-separated col:row path with the source first, or a DEADEND marker. CheckDirection reads
 * those paths, and checkPositionInMatrix decides which cells count as occupied.
 */
namespace MyNamespace
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using ArabicSupport;
    using System;

    public partial class InGameManager : MonoBehaviour
    {
        #region level

        /// <summary>
        /// Coroutine, so it only runs when driven by StartCoroutine. It ends by clearing
        /// tutorialActive and closing the first child of tutorialCanvas, and in some cases clears
        /// tutorialOnThisLevel. Override value 1 leaves through an early exit after the first move.
        /// </summary>
        IEnumerator TutorijalMethod()
        {
            // The 1.3 second pause applies only to BringDownTurns levels other than 6, 7 and 19,
            // when the override is not 1. Every other case waits a single frame before the hint
            // appears.
            if (tutorijalNededOverride != 1 && LoadLevel != "Level_6" && LoadLevel != "Level_7" && LevelTypeContains(GameTypes.BringDownTurns) && LoadLevel != "Level_19")
            {
                yield return new WaitForSeconds(1.3f);

            }
            else
            {
                yield return null;
            }


            // Brings the hint hand in unless the override is 1, 7, 8 or 9 or the level is Level_7.
            if (tutorijalNededOverride != 8 && tutorijalNededOverride != 9 && tutorijalNededOverride != 7 && tutorijalNededOverride != 1 && LoadLevel != "Level_7")
            {
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali dolazi");

            }
            // PlayQueued starts the gesture only after the arrival clip finishes. Level_4 gets the
            // vertical swipe, and other levels get the horizontal one unless the override is 1, 6,
            // 7 or 8 or the level is Level_7.
            if (LoadLevel == "Level_4")
            {
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().PlayQueued("Tutorial mali vertikala");
            }
            else
            {
                if (tutorijalNededOverride != 8 && tutorijalNededOverride != 6 && tutorijalNededOverride != 7 && tutorijalNededOverride != 1 && LoadLevel != "Level_7")
                    GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().PlayQueued("Tutorial mali horizontala");
            }

            // Levels 8, 14 and 17 use Play rather than PlayQueued, so the click clip starts at
            // once instead of waiting behind the arrival clip.
            if (LoadLevel == "Level_8")
            {
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali click");
            }

            if (LoadLevel == "Level_14")
            {
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali click");
            }

            if (LoadLevel == "Level_17")
            {
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali click");
            }


            // Moves are allowed while the screen darkens, so the first hint can be acted on
            // straight away. Alpha rises by 0.01 per frame up to 0.7, so from fully clear the fade
            // takes about 70 frames. The colour channels are forced to black on every step.
            allowMove = true;
            while (tutorialMaterial.color.a < 0.7f)
            {
                tutorialMaterial.color = new Color(0, 0, 0, tutorialMaterial.color.a + 0.01f);
                yield return new WaitForEndOfFrame();
            }

            // First-move gate for ordinary tutorial levels: waits until movingGems holds at least
            // three entries. Levels 7, 19 and 38, BringDownTurns levels, overrides 6, 7 and 8, and
            // a set hammer or make tutorial flag all skip this wait. Two yields per pass mean the
            // condition is checked every other frame.
            while (tutorijalNededOverride != 8 && tutorijalNededOverride != 6 && tutorijalNededOverride != 7 && movingGems.Count < 3 && !hammerTutorial && !makeTutorial && LoadLevel != "Level_38" && LoadLevel != "Level_19" && LoadLevel != "Level_7" && !LevelTypeContains(GameTypes.BringDownTurns))
            {
                yield return null;
                yield return null;
            }

            // Parks while the shuffle tutorial flag is set, so that flow finishes before this one
            // continues.
            while (shuffleTutorial)
            {
                yield return null;
                yield return null;
            }

            // hammerTutorial is saved before the wait and restored after it. The check at the end
            // of the coroutine therefore still sees that a hammer tutorial ran on this level, and
            // clears tutorialOnThisLevel.
            bool saveHamer = hammerTutorial;

            while (hammerTutorial)
            {
                yield return null;
                yield return null;
            }
            hammerTutorial = saveHamer;
            // For the levels and overrides that skipped the movement gate, the first step ends on
            // a press of mouse button 0 unless makeTutorial is set.
            while (!makeTutorial && !Input.GetMouseButtonDown(0) && (LoadLevel == "Level_7" || LoadLevel == "Level_38" || LoadLevel == "Level_19" || LevelTypeContains(GameTypes.BringDownTurns) || tutorijalNededOverride == 8 || tutorijalNededOverride == 6 || tutorijalNededOverride == 7))
            {
                yield return null;
            }

            while (makeTutorial)
            {
                yield return null;
                yield return null;
            }


            // Builds the analytics event name from LoadLevel, which needs a numeric part after the
            // first underscore; otherwise the index or int.Parse throws. For example, Level_4
            // gives Level_004_:Move1, and Level_12_b gives Level_012_b:Move1.
            string[] spliter = LoadLevel.Split(new char[] { '_' });
            int number = int.Parse(spliter[1]);
            string extra = string.Empty;
            if (spliter.Length > 2)
            {
                extra = spliter[2];
            }

            AnalyticsManager.CustomEvent("Level_" + number.ToString("000") + "_" + extra + ":Move1");


            // From here until the second step is set up, moves are locked while the overlay fades
            // and the board settles.
            allowMove = false;

            // Override 1 handles one step only. It hides the text's parent, fades the overlay out
            // at 0.02 per frame, deactivates the dim holder and closes the panel, then stops
            // without touching any Tamni lejer collider.
            if (tutorijalNededOverride == 1)
            {
                // GameObject.Find returns only active objects, so this check keeps a missing or
                // already hidden text from throwing.
                if (GameObject.Find("tutText") != null)
                {
                    GameObject.Find("tutText").transform.parent.gameObject.SetActive(false);
                }
                while (tutorialMaterial.color.a > 0f)
                {
                    tutorialMaterial.color = new Color(0, 0, 0, tutorialMaterial.color.a - 0.02f);
                    yield return new WaitForEndOfFrame();
                }

                // The holder must be found while it is still active. Clearing IsOpen on the first
                // child of tutorialCanvas closes the panel.
                GameObject.Find("Tutorial zatamljenje holder").SetActive(false);
                tutorialCanvas.transform.GetChild(0).GetComponent<Animator>().SetBool("IsOpen", false);
                tutorialActive = false;
                yield break;
            }

            allowMove = false;

            // Enables the colliders of all seven Tamni lejer objects for the standard two-step
            // flow, and for Level_14 under any override. The per-level setup below then turns off
            // the colliders of numbers 3 and 6, or only 3 on Level_14.
            if (tutorijalNededOverride != 8 && tutorijalNededOverride != 6 && tutorijalNededOverride != 7 && tutorijalNededOverride != 1 || LoadLevel == "Level_14")
            {
                GameObject.Find("Tamni lejer1").GetComponent<Collider>().enabled = true;
                GameObject.Find("Tamni lejer2").GetComponent<Collider>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = true;
                GameObject.Find("Tamni lejer4").GetComponent<Collider>().enabled = true;
                GameObject.Find("Tamni lejer5").GetComponent<Collider>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = true;
                GameObject.Find("Tamni lejer7").GetComponent<Collider>().enabled = true;
            }

            allowMove = false;


            // Fading out at 0.02 per frame runs twice as fast as the fade-in; from 0.7 it takes
            // about 35 frames.
            while (tutorialMaterial.color.a > 0f)
            {
                tutorialMaterial.color = new Color(0, 0, 0, tutorialMaterial.color.a - 0.02f);
                yield return new WaitForEndOfFrame();
            }

            allowMove = false;

            // Sends the hint hand away under the same exclusions as the horizontal hint. Level_14
            // always sends it away, even under overrides 6, 7 and 8.
            if (tutorijalNededOverride != 8 && tutorijalNededOverride != 6 && tutorijalNededOverride != 7 && tutorijalNededOverride != 1 && LoadLevel != "Level_7")
            {
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali odlazi");

            }
            if (LoadLevel == "Level_14")
            {
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali odlazi");
            }

            // Overrides 7 and 9 hide WeakElementIco and override 8 hides ImuneElementIco once the
            // first step is done.
            if (tutorijalNededOverride == 7)
            {
                GameObject.Find("WeakElementIco").Image().enabled = false;
            }

            if (tutorijalNededOverride == 8)
            {
                GameObject.Find("ImuneElementIco").Image().enabled = false;
            }

            if (tutorijalNededOverride == 9)
            {
                GameObject.Find("WeakElementIco").Image().enabled = false;
            }

            // Holds until no gems are moving, then waits half a second more before the second step
            // is set up.
            while (movingGems.Count != 0)
            {
                yield return null;
                yield return null;
            }

            yield return new WaitForSeconds(0.5f);

            // Per-level setup for the second hint. It places the dim holder and the hand holder at
            // fixed local coordinates, sets the hint text from LanguageManager, and replays the
            // hand's arrival followed by its gesture. Turning off the colliders of Tamni lejer 3
            // and 6 leaves the other five enabled.
            if (LoadLevel == "Level_1")
            {
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = false;
                GameObject.Find("tutText").Text().text = LanguageManager.swipeUDText;
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-5.107f, -4.432f, -22.01f);
                GameObject.Find("Tutorial zatamljenje holder").transform.rotation = Quaternion.identity;
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-15.79f, -6.664328f, -21.98979f);
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali dolazi");
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().PlayQueued("Tutorial mali vertikala");
            }

            // Level_2 and Level_3 also switch on the renderers of chosen Tamni lejer objects, and
            // use the same match text at slightly different heights.
            if (LoadLevel == "Level_2")
            {
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer1").GetComponent<Renderer>().enabled = true;
                GameObject.Find("tutText").Text().text = LanguageManager.matchSameCText;
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-7.1045f, -5.41f, -22.01f);
                GameObject.Find("Tutorial zatamljenje holder").transform.rotation = Quaternion.identity;
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-17.714966f, -8.01f, -21.98979f);
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali dolazi");
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().PlayQueued("Tutorial mali vertikala");
            }
            if (LoadLevel == "Level_3")
            {
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer7").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer1").GetComponent<Renderer>().enabled = true;
                GameObject.Find("tutText").Text().text = LanguageManager.matchSameCText;
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-7.1045f, -5.43f, -22.01f);
                GameObject.Find("Tutorial zatamljenje holder").transform.rotation = Quaternion.identity;
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-17.714966f, -7.91f, -21.98979f);
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali dolazi");
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().PlayQueued("Tutorial mali vertikala");
            }

            // Level_7 hides four Tamni lejer renderers and shows numbers 1 and 7. It also turns
            // the dim holder 180 degrees around Z, the only setup here that does not use
            // Quaternion.identity.
            if (LoadLevel == "Level_7")
            {
                GameObject.Find("Tamni lejer2").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer4").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer6").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer3").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer7").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer1").GetComponent<Renderer>().enabled = true;
                GameObject.Find("tutText").Text().text = LanguageManager.tryItText;
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-3.1245f, -4.43f, -22.01f);
                GameObject.Find("Tutorial zatamljenje holder").transform.rotation = Quaternion.Euler(0f, 0f, 180f);
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-17.714966f, -7.91f, -21.98979f);
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali dolazi");
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().PlayQueued("Tutorial mali vertikala");
            }

            // Level_4 shows renderers 1, 2, 4 and 5 and uses the special-match text.
            if (LoadLevel == "Level_4")
            {
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer5").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer1").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer2").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer4").GetComponent<Renderer>().enabled = true;
                GameObject.Find("tutText").Text().text = LanguageManager.matchSpecialText;
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-7.1045f, -4.44f, -22.01f);
                GameObject.Find("Tutorial zatamljenje holder").transform.rotation = Quaternion.identity;
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-17.78f, -7.27f, -21.98979f);
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali dolazi");
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().PlayQueued("Tutorial mali vertikala");
            }

            // Level_14 keeps the collider of number 6 on, resets the dim holder's scale to one,
            // and queues the click gesture instead of a swipe.
            if (LoadLevel == "Level_14")
            {
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tutorial zatamljenje holder").transform.localScale = Vector3.one;
                GameObject.Find("tutText").Text().text = LanguageManager.killOneTutorialText;
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-7.1045f, -4.44f, -22.01f);
                GameObject.Find("Tutorial zatamljenje holder").transform.rotation = Quaternion.identity;
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-17.78f, -7.27f, -21.98979f);
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali dolazi");
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().PlayQueued("Tutorial mali click");
            }

            // Second guided move, run unless the override is 1, 6, 7 or 8 or the level is 5, 6, 8
            // or 17. allowMove is forced to false on every frame of the fade-in, then set true. A
            // single moving gem is then enough to count as the second move.
            if (tutorijalNededOverride != 8 && tutorijalNededOverride != 6 && tutorijalNededOverride != 7 && LoadLevel != "Level_5" && LoadLevel != "Level_6" && LoadLevel != "Level_8" && LoadLevel != "Level_17" && tutorijalNededOverride != 1)
            {
                while (tutorialMaterial.color.a < 0.7f)
                {
                    tutorialMaterial.color = new Color(0, 0, 0, tutorialMaterial.color.a + 0.01f);
                    yield return new WaitForEndOfFrame();
                    allowMove = false;
                }

                allowMove = true;
                while (movingGems.Count < 1)
                {
                    yield return null;
                    yield return null;
                }

                // Move2 uses the same number and extra parts as Move1, so both events of a level
                // share one prefix.
                AnalyticsManager.CustomEvent("Level_" + number.ToString("000") + "_" + extra + ":Move2");

                while (tutorialMaterial.color.a > 0f)
                {
                    tutorialMaterial.color = new Color(0, 0, 0, tutorialMaterial.color.a - 0.02f);
                    yield return new WaitForEndOfFrame();
                }
                // The hand leaves only after the overlay has fully faded.
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali odlazi");

            }
            // Moves stay allowed from here on.
            allowMove = true;
            if (tutorijalNededOverride != 1)
            {
                GameObject.Find("Tutorial zatamljenje holder").SetActive(false);
            }

            // Overrides 6, 7 and 8 close the panel at once. Every other case shows a closing
            // message, which Level_5 and Level_6 replace with their own text.
            if (tutorijalNededOverride != 8 && tutorijalNededOverride != 6 && tutorijalNededOverride != 7)
            {
                GameObject.Find("tutText").Text().text = LanguageManager.GJKeepText;
            }
            else
            {
                tutorialCanvas.transform.GetChild(0).GetComponent<Animator>().SetBool("IsOpen", false);

            }

            if (LoadLevel == "Level_5")
            {
                GameObject.Find("tutText").Text().text = LanguageManager.GJComText;
            }

            // Level_6 clears tutorialOnThisLevel here, before the final click. The other cases
            // that clear it do so only at the very end.
            if (LoadLevel == "Level_6")
            {
                GameObject.Find("tutText").Text().text = LanguageManager.GJJellyText;
                tutorialOnThisLevel = false;
            }

            // Waits for a press of mouse button 0 to dismiss the message. Then it waits 1.5
            // seconds before the panel closes and tutorialActive goes false.
            while (!Input.GetMouseButtonDown(0))
            {
                yield return null;
                yield return null;
            }

            yield return new WaitForSeconds(1.5f);

            tutorialCanvas.transform.GetChild(0).GetComponent<Animator>().SetBool("IsOpen", false);
            tutorialActive = false;

            // Clears tutorialOnThisLevel when a hammer, shuffle or make tutorial ran, or on
            // Level_7.
            if (hammerTutorial || shuffleTutorial || makeTutorial || LoadLevel == "Level_7")
            {
                tutorialOnThisLevel = false;
            }


        }

        /// <summary>
        /// Compares the columns on both sides of the last teleport in a path string from
        /// FindPathToFallRecursion. It reads the number before ':' in the last cell before the last
        /// |teleport| marker and in the first cell after it, and returns true when the first is
        /// smaller. For example, 4:7|teleport|5:2 compares 4 with 5 and returns true. The string
        /// has to contain |teleport|, otherwise indexing words.Length - 2 throws.
        /// </summary>
        bool CheckDirection(string str)
        {
            string[] words = str.Split(new string[] { "|teleport|" }, StringSplitOptions.None);

            if (words.Length == 2)
            {
                string[] vratiCurr = words[0].Split(new char[] { '|' });
                string[] vratiPrev = words[1].Split(new char[] { '|' });

                if (int.Parse(vratiCurr[vratiCurr.Length - 1].Split(new char[] { ':' })[0]) < int.Parse(vratiPrev[0].Split(new char[] { ':' })[0]))
                {
                    return true;
                }
                return false;
            }

            // With several teleports in the path, only the last two pieces, around the most recent
            // jump, are compared.
            string[] vratiCurr2 = words[words.Length - 2].Split(new char[] { '|' });
            string[] vratiPrev2 = words[words.Length - 1].Split(new char[] { '|' });

            if (int.Parse(vratiCurr2[vratiCurr2.Length - 1].Split(new char[] { ':' })[0]) < int.Parse(vratiPrev2[0].Split(new char[] { ':' })[0]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recursive search behind FindPathToFall. indKol is the column, vrstaIznad the row being
        /// examined, noLeftRight bars another sideways step, and total is a step budget. Each
        /// successful call appends its own col:row after the path returned by the deeper call, so
        /// the source comes first and the starting cell last. A teleport jump inserts |teleport|
        /// before the cell next to the teleport entry. Any result containing DEADEND is a failure,
        /// and callers test for it with Contains.
        /// </summary>
        private StringBuilder FindPathToFallRecursion(int indKol, int vrstaIznad, bool noLeftRight, int total)
        {
            // total is incremented with ++ before each recursive call, so later sibling calls also
            // carry the earlier increments. For example, a call with total 14 passes 15 to its
            // right neighbour and 16 to its left one, and the left call returns DEADEND at once.
            // This caps the search whatever the board layout.
            if (total > 15)
            {
                return new StringBuilder("DEADEND");
            }

            StringBuilder vrati;

            // Inside the board, a cell counts as occupied only when checkPositionInMatrix says so.
            // Empty, moving and destroy-marked cells are treated as passable.
            if (vrstaIznad < numberOfRows)
            {
                if (checkPositionInMatrix(indKol, vrstaIznad))
                {
                    // A stone-like cell blocks vertical travel. The search either jumps through a
                    // teleport registered at the previous row or steps one column sideways.
                    if (mainMatrix[indKol, vrstaIznad].typeOfGem.IsLikeStone())
                    {
                        if (teleports != null)
                        {
                            // Teleport keys join column and row with no separator; for example,
                            // column 3 and row 5 give "35". The lookup uses the previous row,
                            // vrstaIznad - 1.
                            if (teleports.ContainsKey(indKol + "" + (vrstaIznad - 1)))
                            {
                                vrati = FindPathToFallRecursion(teleports[indKol + "" + (vrstaIznad - 1)].x1, teleports[indKol + "" + (vrstaIznad - 1)].y1, false, ++total);

                                // If the path from the teleport's x1,y1 end already holds this
                                // same marker, the route loops and DEADEND is returned. Appending
                                // to a DEADEND result keeps that text, so callers still treat it
                                // as failed.
                                if (!vrati.ToString().Contains("|teleport|" + indKol + ":" + (vrstaIznad - 1)))
                                {
                                    vrati.Append("|teleport").Append("|").Append(indKol).Append(":").Append(vrstaIznad - 1);
                                    return vrati;
                                }
                                else
                                {
                                    return new StringBuilder("DEADEND");
                                }
                            }
                            else
                            {
                                if (!noLeftRight)
                                {
                                    // Tries the right neighbour first, then the left. Both calls
                                    // pass noLeftRight true, so the neighbour cannot step sideways
                                    // again itself.
                                    if ((indKol + 1) < numberOfColumns)
                                    {
                                        vrati = FindPathToFallRecursion(indKol + 1, vrstaIznad, true, ++total);
                                        if (!vrati.ToString().Contains("DEADEND"))
                                        {
                                            // When the right-hand route passes through a teleport
                                            // and CheckDirection finds the column before the jump
                                            // smaller than the one after, the left neighbour is
                                            // searched as well. A successful left route is
                                            // returned instead.
                                            if (vrati.ToString().Contains("|teleport"))
                                            {
                                                bool vratiSmer = CheckDirection(vrati.ToString());
                                                if (vratiSmer && (indKol - 1) >= 0)
                                                {
                                                    vrati = FindPathToFallRecursion(indKol - 1, vrstaIznad, true, ++total);
                                                    if (!vrati.ToString().Contains("DEADEND"))
                                                    {
                                                        return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                                                    }
                                                }
                                            }
                                            return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                                        }
                                    }

                                    if ((indKol - 1) >= 0)
                                    {
                                        vrati = FindPathToFallRecursion(indKol - 1, vrstaIznad, true, ++total);
                                        if (!vrati.ToString().Contains("DEADEND"))
                                        {
                                            return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                                        }
                                    }

                                    // Neither neighbour gave a route, so this stone-like cell is a
                                    // dead end.
                                    return new StringBuilder("DEADEND");
                                }
                                else
                                {
                                    return new StringBuilder("DEADEND");
                                }
                            }
                        }
                        else
                        {
                            // The same sideways search as above, used when teleports is null.
                            if (!noLeftRight)
                            {
                                if ((indKol + 1) < numberOfColumns)
                                {
                                    vrati = FindPathToFallRecursion(indKol + 1, vrstaIznad, true, ++total);
                                    if (!vrati.ToString().Contains("DEADEND"))
                                    {
                                        if (vrati.ToString().Contains("|teleport"))
                                        {
                                            bool vratiSmer = CheckDirection(vrati.ToString());
                                            if (vratiSmer && (indKol - 1) >= 0)
                                            {
                                                vrati = FindPathToFallRecursion(indKol - 1, vrstaIznad, true, ++total);
                                                if (!vrati.ToString().Contains("DEADEND"))
                                                {
                                                    return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                                                }
                                            }
                                        }
                                        return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                                    }
                                }

                                if ((indKol - 1) >= 0)
                                {
                                    vrati = FindPathToFallRecursion(indKol - 1, vrstaIznad, true, ++total);
                                    if (!vrati.ToString().Contains("DEADEND"))
                                    {
                                        return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                                    }
                                }
                                return new StringBuilder("DEADEND");
                            }
                            else
                            {
                                return new StringBuilder("DEADEND");
                            }
                        }
                    }
                    else
                    {
                        // A DeadMoveThrough piece does not end the search; the path continues to
                        // the next row through it and appends this cell.
                        if (mainMatrix[indKol, vrstaIznad].typeOfGem.gemType == GemTypeEnum.DeadMoveThrough)
                        {
                            vrati = FindPathToFallRecursion(indKol, vrstaIznad + 1, false, ++total);
                            return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                        }
                        else
                        {
                            // Any other free piece is the source, so the path starts with its
                            // col:row.
                            return new StringBuilder().Append(indKol).Append(":").Append(vrstaIznad);
                        }
                    }
                }
                else
                {
                    // A passable cell sends the search on to the next row and appends itself.
                    // Teleports and sideways steps from here are tried only if that upward route
                    // fails. For example, starting at row 4 with row 4 empty and row 5 holding a
                    // plain piece, the row-5 call returns 2:5 and this call makes it 2:5|2:4.
                    vrati = FindPathToFallRecursion(indKol, vrstaIznad + 1, false, ++total);

                    vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                    if (vrati.ToString().Contains("DEADEND"))
                    {
                        if (teleports != null)
                        {
                            if (teleports.ContainsKey(indKol + "" + (vrstaIznad - 1)))
                            {
                                vrati = FindPathToFallRecursion(teleports[indKol + "" + (vrstaIznad - 1)].x1, teleports[indKol + "" + (vrstaIznad - 1)].y1, false, ++total);

                                if (!vrati.ToString().Contains("|teleport|" + indKol + ":" + (vrstaIznad - 1)))
                                {
                                    vrati.Append("|teleport").Append("|").Append(indKol).Append(":").Append(vrstaIznad - 1);
                                    return vrati;
                                }
                                else
                                {
                                    return new StringBuilder("DEADEND");
                                }
                            }
                            else
                            {
                                // The same sideways search as in the stone-like branch, reached
                                // when the upward route failed and no teleport is registered at
                                // the previous row.
                                if (!noLeftRight)
                                {
                                    if ((indKol + 1) < numberOfColumns)
                                    {
                                        vrati = FindPathToFallRecursion(indKol + 1, vrstaIznad, true, ++total);
                                        if (!vrati.ToString().Contains("DEADEND"))
                                        {
                                            if (vrati.ToString().Contains("|teleport"))
                                            {
                                                bool vratiSmer = CheckDirection(vrati.ToString());
                                                if (vratiSmer && (indKol - 1) >= 0)
                                                {
                                                    vrati = FindPathToFallRecursion(indKol - 1, vrstaIznad, true, ++total);
                                                    if (!vrati.ToString().Contains("DEADEND"))
                                                    {
                                                        return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                                                    }
                                                }
                                            }
                                            return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                                        }
                                    }

                                    if ((indKol - 1) >= 0)
                                    {
                                        vrati = FindPathToFallRecursion(indKol - 1, vrstaIznad, true, ++total);
                                        if (!vrati.ToString().Contains("DEADEND"))
                                        {
                                            return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                                        }
                                    }
                                    return new StringBuilder("DEADEND");
                                }
                                // With sideways steps barred, the failed upward result, still
                                // holding DEADEND, is returned unchanged.
                                return vrati;
                            }
                        }
                        else
                        {
                            if (!noLeftRight)
                            {
                                if ((indKol + 1) < numberOfColumns)
                                {
                                    vrati = FindPathToFallRecursion(indKol + 1, vrstaIznad, true, ++total);
                                    if (!vrati.ToString().Contains("DEADEND"))
                                    {
                                        if (vrati.ToString().Contains("|teleport"))
                                        {
                                            bool vratiSmer = CheckDirection(vrati.ToString());
                                            if (vratiSmer && (indKol - 1) >= 0)
                                            {
                                                vrati = FindPathToFallRecursion(indKol - 1, vrstaIznad, true, ++total);
                                                if (!vrati.ToString().Contains("DEADEND"))
                                                {
                                                    return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                                                }
                                            }
                                        }
                                        return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                                    }
                                }

                                if ((indKol - 1) >= 0)
                                {
                                    vrati = FindPathToFallRecursion(indKol - 1, vrstaIznad, true, ++total);
                                    if (!vrati.ToString().Contains("DEADEND"))
                                    {
                                        return vrati.Append("|").Append(indKol).Append(":").Append(vrstaIznad);
                                    }
                                }
                                return new StringBuilder("DEADEND");
                            }
                            return vrati;
                        }
                    }
                    else
                    {
                        return vrati;
                    }
                }
            }
            else
            {
                // Past the last row, a teleport registered for the cell at row vrstaIznad - 1
                // continues the search from its x1,y1 end. An occupied end must not be stone-like,
                // or the route is a dead end.
                if (teleports != null)
                {
                    if (teleports.ContainsKey(indKol + "" + (vrstaIznad - 1)))
                    {
                        if (mainMatrix[teleports[indKol + "" + (vrstaIznad - 1)].x1, teleports[indKol + "" + (vrstaIznad - 1)].y1] != null)
                        {
                            if (!mainMatrix[teleports[indKol + "" + (vrstaIznad - 1)].x1, teleports[indKol + "" + (vrstaIznad - 1)].y1].typeOfGem.IsLikeStone())
                            {
                                vrati = FindPathToFallRecursion(teleports[indKol + "" + (vrstaIznad - 1)].x1, teleports[indKol + "" + (vrstaIznad - 1)].y1, false, ++total);

                                if (!vrati.ToString().Contains("|teleport|" + indKol + ":" + (vrstaIznad - 1)))
                                {
                                    vrati.Append("|teleport").Append("|").Append(indKol).Append(":").Append(vrstaIznad - 1);
                                    return vrati;
                                }
                                else
                                {
                                    return new StringBuilder("DEADEND");
                                }
                            }
                            else
                            {
                                return new StringBuilder("DEADEND");
                            }
                        }
                        else
                        {
                            // An empty teleport end is not examined itself; the search resumes one
                            // row further, at y1 + 1.
                            vrati = FindPathToFallRecursion(teleports[indKol + "" + (vrstaIznad - 1)].x1, teleports[indKol + "" + (vrstaIznad - 1)].y1 + 1, false, ++total);

                            if (!vrati.ToString().Contains("|teleport|" + indKol + ":" + (vrstaIznad - 1)))
                            {
                                vrati.Append("|teleport").Append("|").Append(indKol).Append(":").Append(vrstaIznad - 1);
                                return vrati;
                            }
                            else
                            {
                                return new StringBuilder("DEADEND");
                            }
                        }
                    }
                    else
                    {
                        // With no teleport, the path starts with the NemaLoptice marker for this
                        // column, followed by the cell at row vrstaIznad - 1.
                        StringBuilder str = new StringBuilder();
                        return str.Append(indKol).Append(":NemaLoptice").Append("|").Append(indKol).Append(":").Append(vrstaIznad - 1);
                    }
                }
                else
                {
                    StringBuilder str = new StringBuilder();
                    return str.Append(indKol).Append(":NemaLoptice").Append("|").Append(indKol).Append(":").Append(vrstaIznad - 1);
                }
            }
        }

        /// <summary>
        /// Entry point: the search begins one row past the given cell, so the given cell itself is
        /// never tested, and the total budget starts at 0.
        /// </summary>
        private string FindPathToFall(int indKol, int vrstaIznad, int pathN)
        {
            return FindPathToFallRecursion(indKol, vrstaIznad + 1, false, 0).ToString();
        }
        #endregion level
        /// <summary>
        /// Returns true only for a cell holding a piece that is neither marked for destroy nor
        /// moving. Empty cells and pieces in motion count as free. Indices are not range-checked,
        /// so callers have to pass coordinates inside mainMatrix.
        /// </summary>
        private bool checkPositionInMatrix(int x, int y)
        {
            if (mainMatrix[x, y] != null)
            {
                if (mainMatrix[x, y].markedForDestroy || mainMatrix[x, y].moving)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

    }
}
