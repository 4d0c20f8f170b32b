/*
 * Supports the board manager with three jobs: tracing which cells move through teleporters,
 * turning element or colour names into localized text, and setting up the scripted tutorial
 * overlay for each level. MakeTeleportList reads the teleports dictionary and flags cells in
 * mainMatrix as it goes. It extends the caller's list, following chained teleporters by recursion.
 * TutorialHandler and TutorialHandler2 look up scene objects by name, choose the text, placement
 * and Tamni lejer toggles from LoadLevel, LevelTypeContains and tutorijalNededOverride, then reset
 * tutorialMaterial to transparent and start a coroutine by name. TutorijalMethod2 fades the
 * overlay in, waits for a click, fades it out and closes the tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MyNamespace
{
    public partial class InGameManager : MonoBehaviour
    {
        /// <summary>
        /// Builds the ordered list of cells that move through the teleporter keyed by (i, j),
        /// appending to and returning the same nastavak list it was given. Each cell added is also
        /// flagged toMove in mainMatrix, so the flags and the list stay in step.
        /// </summary>
        List<Vector2> MakeTeleportList(int i, int j,List<Vector2> nastavak)
        {  
            // The key is the two coordinates joined as text with no separator; i=3, j=5 looks up
            // "35". A missing key makes the indexer throw KeyNotFoundException.
            int valX = teleports[i+""+j].x1;
            int valY = teleports[i + "" + j].y1;
            // These are declared once, outside the loop, and never reset, but a true value always
            // ends the scan through a return, so no later row reads a stale flag.
            bool exitExist = false;
            bool aboveExist = false;
            // The exit cell is flagged and listed first, before any cell above it is checked.
            mainMatrix[valX, valY].toMove = true;
            
            nastavak.Add(new Vector2(valX, valY)); 

            // Walks up the exit's column from the row above the exit toward numberOfRows - 1,
            // stopping at the first row that ends the run.
            for (int k = valY + 1; k < numberOfRows; k++)
            {
                // A cell already flagged toMove ends the scan, so cells claimed earlier are not
                // added twice.
                if (!mainMatrix[valX, k].toMove)
                {
                    // A full pass over all teleporters per row records two facts: whether some
                    // teleporter's exit is this cell, and whether a teleporter is keyed by this
                    // cell's coordinates.
                    foreach (KeyValuePair<string, TeleporterClass> entry in teleports)
                    {
                        if (entry.Value.x1 == valX && entry.Value.y1 == k)
                        {
                            aboveExist = true;
                        }
                        // The key is rebuilt the same joined way as above, so (6, 4) matches the
                        // entry "64".
                        if (entry.Key == (valX+""+k))
                        {
                            exitExist = true;
                        }
                    }

                    // Neither match: the cell simply joins the run and the scan goes on to the
                    // next row.
                    if (!exitExist && !aboveExist)
                    {
                        mainMatrix[valX, k].toMove = true;
                        nastavak.Add(new Vector2(valX, k));
                    }
                    else if(exitExist) {
                        mainMatrix[valX, k].toMove = true;
                        nastavak.Add(new Vector2(valX, k));
                       // The run continues through this cell's own teleporter. Example: exit
                       // (6,2), free cell (6,3), teleporter "64" at (6,4) gives
                       // [(6,2),(6,3),(6,4)], then recursion appends teleporters["64"]'s exit and
                       // the cells above it.
                       return MakeTeleportList(valX, k, nastavak);
                    }
                    else
                    {
                        // Only another teleporter's exit lies here, so the run stops below it
                        // without adding the cell.
                        return nastavak;
                    }
                }
                else
                {
                    // Reached when the cell was already flagged toMove.
                    return nastavak;
                }
            }
            // The scan reached the top row without hitting a stop.
            return nastavak;
        }

        /// <summary>
        /// Maps either a colour name or its paired element name to the matching LanguageManager
        /// string, so both naming schemes show the same localized word.
        /// </summary>
        string ReturnRealName(string type)
        {
            // Matching is exact and case-sensitive, and the labels are used as written, including
            // "Watter".
            switch (type)
            {
                case "Red":
                case "Fire":
                    return LanguageManager.redText;                  
                case "Blue":
                case "Watter":
                    return LanguageManager.blueText;                 
                case "Green":
                case "Leaf":
                    return LanguageManager.greenText;                 
                case "Brown":
                case "Earth":
                    return LanguageManager.brownText;                 
                case "Light":
                case "Yellow":
                    return LanguageManager.lightText;                  
                case "Purple":
                case "Spirit":
                    return LanguageManager.purpleText;    
                // Any unmatched name, including null, falls back to the red text rather than
                // failing.
                default
                    :return LanguageManager.redText;
            }           
        }

        /// <summary>
        /// Opens the first tutorial of a level. It picks the message, positions the small holder
        /// and the dimming holder, and toggles the numbered Tamni lejer renderers and colliders
        /// from LoadLevel, the level type and tutorijalNededOverride, then starts the
        /// TutorijalMethod coroutine. Every GameObject.Find here finds only active objects by exact
        /// name and returns null otherwise, so renaming or deactivating one of these scene objects
        /// breaks the matching branch.
        /// </summary>
        void TutorialHandler()
        {
            // The per-level PlayerPrefs flag is written before the disable check, so the level is
            // recorded as having had its tutorial even when tutorials are switched off.
            PlayerPrefs.SetInt("tutorijalNivo" + LoadLevel, 1);
            // With tutorials disabled, nothing below runs, so allowMove and the tutorial flags
            // stay untouched.
            if(GlobalVariables.disableTutorial)return;
            tutorialActive = true;
            tutorialOnThisLevel = true;
            // Override 1 leaves the holder as it was, though the BringDownTurns and Level_7 blocks
            // further down activate it themselves.
            if(tutorijalNededOverride!=1)tutorialHolder.SetActive(true);
            tutorialCanvas.SetActive(true);
            tutorialCanvas.transform.GetChild(0).GetComponent<Animator>().SetBool("IsOpen", true);
            // Board input stays off from here on. Nothing in this method turns it back on.
            allowMove = false;
            GameObject.Find("TutorialText").Text().text = LanguageManager.tutorialText;

            // On levels 6, 7, 8 and 19 and bring-down levels without newTutorial, only the label
            // coroutine runs. Every setup below, including the material reset and TutorijalMethod,
            // is skipped.
            if (LoadLevel == "Level_6" && !newTutorial)
            {
                StartCoroutine("ActivateTutorialLabel");
                return;
            }
            if (LoadLevel == "Level_7" && !newTutorial)
            {
                StartCoroutine("ActivateTutorialLabel");
                return;
            }
           if (LoadLevel == "Level_8" && !newTutorial)
            {
                StartCoroutine("ActivateTutorialLabel");
                return; 
            }
           // This level-type test sits between name checks, so a bring-down level named Level_19
           // returns here instead of in the next block.
           if (LevelTypeContains(GameTypes.BringDownTurns) && !newTutorial)
            {
                StartCoroutine("ActivateTutorialLabel");
                return;
            }
            if (LoadLevel == "Level_19" && !newTutorial)
            {
                StartCoroutine("ActivateTutorialLabel");
                return;
            }

            // The else-if chain sets the tutText message once. Level names are tested first, then
            // the bring-down type, and tutorijalNededOverride only when no listed level name or
            // the bring-down type matched.
            if (LoadLevel == "Level_1")
            {
                GameObject.Find("tutText").Text().text = LanguageManager.swipeLRText;
            }
            else if (LoadLevel == "Level_2")
            {
                GameObject.Find("tutText").Text().text = LanguageManager.swipe4Text;
            }
            else if (LoadLevel == "Level_3")
            {
                GameObject.Find("tutText").Text().text = LanguageManager.swipeLText;
            }
            else if (LoadLevel == "Level_4")
            {
                GameObject.Find("tutText").Text().text = LanguageManager.swipe5Text;
            }
            else if (LoadLevel == "Level_5")
            {
                 GameObject.Find("tutText").Text().text = LanguageManager.combine2Text;
            }
            else if (LoadLevel == "Level_6")
            {
                GameObject.Find("tutText").Text().text = LanguageManager.destroyJText;
            }
            else if (LoadLevel == "Level_7")
            {
                GameObject.Find("tutText").Text().text = LanguageManager.getKeyText;
            }
            else if (LoadLevel == "Level_19")
            {
                GameObject.Find("tutText").Text().text = LanguageManager.battleTutorialText;
            }
            else if (LoadLevel == "Level_38")
            {
                GameObject.Find("tutText").Text().text = LanguageManager.saveDogFirstText;
            }
            else if (LevelTypeContains(GameTypes.BringDownTurns))
            {
                // A level named Level_8, 14 or 17 that is also a bring-down level never gets its
                // own message, because this branch is tested earlier.
                GameObject.Find("tutText").Text().text = LanguageManager.bringDownTutorialText;
            }
            else if (LoadLevel == "Level_8")
            {
                // Levels 8, 14 and 17 clear tutorialOnThisLevel and play the small-holder entry
                // animation instead of the full tutorial.
                tutorialOnThisLevel = false;
                GameObject.Find("tutText").Text().text = LanguageManager.shuffleTutorialText;
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali dolazi");
            }
            else if (LoadLevel == "Level_14")
            {
                tutorialOnThisLevel = false;
                GameObject.Find("tutText").Text().text = LanguageManager.killTutorialText;
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali dolazi");
            }
            else if (LoadLevel == "Level_17")
            {
                tutorialOnThisLevel = false;
                GameObject.Find("tutText").Text().text = LanguageManager.makeSpecialTutorialText;
                GameObject.Find("Interfejs dodaci_1").GetComponent<Animation>().Play("Tutorial mali dolazi");
            }
            else if (tutorijalNededOverride == 1)
            {
                GameObject.Find("tutText").Text().text = LanguageManager.collectStuffText;
            }
            else if (tutorijalNededOverride == 7)
            {
                // Hiding the small holder is harmless for the placement chain below, because that
                // chain only runs for level names matched earlier in this chain, so it never looks
                // for the now-inactive object.
                GameObject.Find("Tutorial mali holder").SetActive(false);
                GameObject.Find("WeakElementIco").Image().enabled = true;
                GameObject.Find("tutText").Text().text = LanguageManager.weaknesTutorialText.Replace("#",ReturnRealName(weaknesName));

            }
            else if (tutorijalNededOverride == 9)
            {
                GameObject.Find("Tutorial mali holder").SetActive(false);
                GameObject.Find("WeakElementIco").Image().enabled = true;
                GameObject.Find("tutText").Text().text = LanguageManager.weaknesTutorialText.Replace("#", ReturnRealName(weaknesName));
            }
            else if (tutorijalNededOverride == 8)
            {
                // Override 8 differs from 7 and 9 only in the icon and the resistance text; it
                // still fills "#" from weaknesName.
                GameObject.Find("Tutorial mali holder").SetActive(false);
                GameObject.Find("ImuneElementIco").Image().enabled = true;
                GameObject.Find("tutText").Text().text = LanguageManager.resistanceTutorialText.Replace("#",ReturnRealName(weaknesName));
            }

            // These are fixed local positions tuned per level. The z value is the same in every
            // branch, and only levels with a placement here move the small holder.
            if (LoadLevel == "Level_1")
            {
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-20.34677f, -7.328f, -21.98979f);
            }else if (LoadLevel == "Level_2")
            {
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-18.4677f, -5.26f, -21.98979f);
            }
            else if (LoadLevel == "Level_3")
            {
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-18.4677f, -5.48f, -21.98979f);
            }
            else if (LoadLevel == "Level_4")
            {
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-17.4677f, -6.02f, -21.98979f);
            }
            else if (LoadLevel == "Level_5")
            {
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-18.36949f, -7.36726f, -21.98979f);
            }
            else if (LoadLevel == "Level_8")
            {
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-20.31f, -12.9f, -21.98979f);
            }
            else if (LoadLevel == "Level_14")
            {
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-18.31f, -12.9f, -21.98979f);
            }
            else if (LoadLevel == "Level_17")
            {
                GameObject.Find("Tutorial mali holder").transform.localPosition = new Vector3(-16.31f, -12.9f, -21.98979f);
            }

            // The blocks from here down are independent ifs, not a chain, so several can run for
            // one level and a later block overrides an earlier one's toggles; Level_7's settings
            // come last.
            if (LoadLevel == "Level_2")
            {
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-5.074f, -4.37f, -22.01f);
                // Renderer and collider are switched separately, so a Tamni lejer piece can be
                // invisible yet keep its collider, or the reverse. Level_2 hides piece 1 and
                // enables piece 4's collider.
                GameObject.Find("Tamni lejer1").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer4").GetComponent<Collider>().enabled = true;
            }

            if (LoadLevel == "Level_3")
            {
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-3.043f, -2.44f, -22.01f);
                // Level_3 turns the dimming holder 180 degrees about z.
                GameObject.Find("Tutorial zatamljenje holder").transform.rotation = Quaternion.Euler(0f, 0f, 180f);
                GameObject.Find("Tamni lejer1").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer7").GetComponent<Renderer>().enabled = false;

                GameObject.Find("Tamni lejer4").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer2").GetComponent<Collider>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = true;
            }

            if (LoadLevel == "Level_4")
            {
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-7.119398f, -3.38f, -22.01f);
                // Level_4 sets the rotation back to identity itself rather than relying on the
                // holder's current rotation.
                GameObject.Find("Tutorial zatamljenje holder").transform.rotation = Quaternion.identity;
                GameObject.Find("Tamni lejer1").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer5").GetComponent<Renderer>().enabled = false;

            }

            // Bring-down levels turn the holder on even when override 1 skipped it above, and they
            // clear tutorialOnThisLevel a second time, whatever the text chain did.
            if (LevelTypeContains(GameTypes.BringDownTurns))
            {
                tutorialHolder.SetActive(true);
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-5.09f, -3.37f, -22.01f);
                GameObject.Find("Tamni lejer2").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer4").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = true;
                tutorialOnThisLevel = false;
            }

            if (LoadLevel == "Level_5")
            {
                // Level_5 places fixed specials into the board at (3,4) and (4,4), so mainMatrix
                // must already be filled with at least five columns and rows before this runs.
                mainMatrix[3, 4].switchToBomb();
                mainMatrix[4, 4].switchToSpecialHorizontal();                
                // Set explicitly after the switch, so whatever the switch left in this flag does
                // not carry into the scripted move.
                mainMatrix[4, 4].dontDestroyThisTurn = false;               
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-5.119398f, -6.389f, -22.01f);
                GameObject.Find("Tamni lejer2").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer4").GetComponent<Renderer>().enabled = true;
            }

            if (LoadLevel == "Level_8")
            {
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-7.23f, -14.02f, -22.01f);
                // Levels 8, 14 and 17 double the dimming holder's scale and differ only in its x
                // position, two units apart.
                GameObject.Find("Tutorial zatamljenje holder").transform.localScale = Vector3.one * 2;
                GameObject.Find("Tamni lejer2").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer4").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = true;
            }

            if (LoadLevel == "Level_14")
            {
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-5.23f, -14.02f, -22.01f);
                GameObject.Find("Tutorial zatamljenje holder").transform.localScale = Vector3.one * 2;
                GameObject.Find("Tamni lejer2").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer4").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = true;
            }

            if (LoadLevel == "Level_17")
            {
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-3.23f, -14.02f, -22.01f);
                GameObject.Find("Tutorial zatamljenje holder").transform.localScale = Vector3.one * 2;
                GameObject.Find("Tamni lejer2").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer4").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = false;
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = true;
            }
            if (LoadLevel == "Level_19")
            {
                GameObject.Find("Tamni lejer2").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer4").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = true;
            }
            if (LoadLevel == "Level_38")
            {
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-2.59f, -12.99f, -22.01f);
                // Level_38 scales the dimming holder by 2.5 instead of 2.
                GameObject.Find("Tutorial zatamljenje holder").transform.localScale = Vector3.one * 2.5f;

                GameObject.Find("Tamni lejer2").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer4").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = true;
            }
            // Overrides 7, 8 and 9 show all four listed pieces and enable the colliders of pieces
            // 3 and 6, on top of any level block above.
            if (tutorijalNededOverride == 7 || tutorijalNededOverride == 8 || tutorijalNededOverride == 9)
            {
                GameObject.Find("Tamni lejer2").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer4").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = true;
            }
            // Level_7 again forces the holder active and places the dimming holder lower than the
            // bring-down setup, with piece 3 hidden but its collider on.
            if (LoadLevel == "Level_7")
            {
                tutorialHolder.SetActive(true);
                GameObject.Find("Tutorial zatamljenje holder").transform.localPosition = new Vector3(-5.09f, -6.37f, -22.01f);
                GameObject.Find("Tamni lejer2").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Renderer>().enabled = false;
                GameObject.Find("Tamni lejer4").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Renderer>().enabled = true;
                GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = true;
                GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = true;
            }

            // The material starts fully transparent so the started coroutine can fade it from
            // zero.
            tutorialMaterial.color = new Color(0f, 0f, 0f, 0f);
            // Coroutines started by name are resolved through the string "TutorijalMethod", so
            // renaming that method stops it from starting without a compile error.
            StartCoroutine("TutorijalMethod");
        }

        /// <summary>
        /// Opens a follow-up tutorial chosen only by tutorijalNededOverride. Unlike
        /// TutorialHandler, it writes no PlayerPrefs flag, leaves allowMove alone and ignores
        /// LoadLevel.
        /// </summary>
        void TutorialHandler2()
        {
            // The disable check comes first here, so nothing at all changes when tutorials are
            // off.
            if(GlobalVariables.disableTutorial)return;
            tutorialCanvas.SetActive(true);
            tutorialCanvas.transform.GetChild(0).GetComponent<Animator>().SetBool("IsOpen", true);
            tutorialActive = true;
            tutorialHolder.SetActive(true);
            // Only overrides 1 to 4 set a message. Any other value leaves tutText with whatever it
            // already held.
            if (tutorijalNededOverride == 1)
            {
                GameObject.Find("tutText").Text().text = LanguageManager.collectStuffText;
            }
            if (tutorijalNededOverride == 2)
            {
                GameObject.Find("tutText").Text().text = LanguageManager.rocketTutorialText;
            }
            if (tutorijalNededOverride == 3)
            {
                GameObject.Find("tutText").Text().text = LanguageManager.balanceTutorialText;
            }
            if (tutorijalNededOverride == 4)
            {
                GameObject.Find("tutText").Text().text = LanguageManager.digTutorialText;
            }
            // All four listed pieces are shown and all four colliders enabled, including piece 2's
            // collider, which TutorialHandler never switches on.
            GameObject.Find("Tamni lejer2").GetComponent<Renderer>().enabled = true;
            GameObject.Find("Tamni lejer3").GetComponent<Renderer>().enabled = true;
            GameObject.Find("Tamni lejer4").GetComponent<Renderer>().enabled = true;
            GameObject.Find("Tamni lejer6").GetComponent<Renderer>().enabled = true;
            GameObject.Find("Tamni lejer2").GetComponent<Collider>().enabled = true;
            GameObject.Find("Tamni lejer3").GetComponent<Collider>().enabled = true;
            GameObject.Find("Tamni lejer4").GetComponent<Collider>().enabled = true;
            GameObject.Find("Tamni lejer6").GetComponent<Collider>().enabled = true;
            // Alpha starts at zero because TutorijalMethod2 counts up from the current alpha;
            // starting higher would shorten or skip the fade-in.
            tutorialMaterial.color = new Color(0f, 0f, 0f, 0f);
            StartCoroutine("TutorijalMethod2");
        }


        /// <summary>
        /// Fades the dimming material in, blocks until a click, fades it out, then closes the
        /// tutorial canvas and holder. It changes tutorialActive back but leaves allowMove as it
        /// is.
        /// </summary>
        IEnumerator TutorijalMethod2()
        {
            // Waiting one frame means the first alpha step happens on the frame after the handler
            // started the coroutine.
            yield return null;
            // Alpha rises 0.01 per frame until it reaches 0.7, about 70 frames from zero. At 60
            // frames per second that is roughly 1.2 seconds.
            while (tutorialMaterial.color.a < 0.7f)
            {
                tutorialMaterial.color = new Color(0, 0, 0, tutorialMaterial.color.a + 0.01f);
                yield return new WaitForEndOfFrame();
            }

            // GetMouseButtonDown is true only in the frame the button goes down, so this waits for
            // a fresh press after the fade-in; a button held since earlier does not count.
            while (Input.GetMouseButtonDown(0) == false)
            {
                yield return null;
            }

            // Alpha drops 0.02 per frame, about 35 frames from 0.7. The loop stops at the first
            // value at or below zero, which float steps can leave slightly negative.
            while (tutorialMaterial.color.a > 0f)
            {
                tutorialMaterial.color = new Color(0, 0, 0, tutorialMaterial.color.a - 0.02f);
                yield return new WaitForEndOfFrame();
            }
            // The canvas close animation, the tutorialActive flag and the holder are reset only
            // after the fade-out has finished.
            tutorialCanvas.transform.GetChild(0).GetComponent<Animator>().SetBool("IsOpen", false);
            tutorialActive = false;
            tutorialHolder.SetActive(false);
        }

    }
}
