/*
 * Refills the board and re-lays it piece by piece, and picks at random what each newly spawned
 * piece becomes. FillTable walks the cells that need filling: the cells in _teleportList on
 * teleport levels, otherwise the whole grid. For each one it asks FindPathToFall for a route, then
 * either sends an existing gem along it or instantiates a new gem at the top of the board. Either
 * way the gem is added to movingGems. New pieces get their kind from DecideDropType and, when
 * ordinary, their colour from a saved colour or DecideDropColor. StartLeafAnimateTable waits on
 * movingGems before and after its work, and both it and FillTable end by setting shared flags such
 * as checkChains, checkHoles and checkForMoves instead of acting on them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Parse;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MyNamespace
{
    public partial class InGameManager : MonoBehaviour
    {
        /// <summary>
        /// Coroutine that lifts every gem and jelly piece off the board, pauses, then puts them
        /// back one by one, staggered across frames. It finishes by handing control back to the
        /// chain and move checks. It yields across many frames, so it has to run through
        /// StartCoroutine, and shuffling stays true for its whole run.
        /// </summary>
        private IEnumerator StartLeafAnimateTable()
        {
            // The first yield lets the starting frame finish. The loop then waits until no gem is
            // in motion, so no cell is read while a gem is still between cells.
            yield return null;
            while (movingGems.Count != 0)
            {
                yield return null;
            }
            // shuffleList and shufflePosition are class fields replaced with fresh lists, so
            // anything left from an earlier run is dropped before collection starts.
            shuffling = true;
            shuffleList = new List<GemScript>();
            shufflePosition = new List<Vector2>();
            List<Vector2> shufflePositionLeaf = new List<Vector2>();
            List<GemScript> shuffleListLeaf = new List<GemScript>();
            // Each occupied mainMatrix cell is recorded with its position and its gem at the same
            // list index. The gem is then sent off with MoveOutLeaf(0) and the cell cleared. The
            // restore loop below depends on this pairing by index.
            for (int a = 0; a < numberOfRows; a++)
            {
                for (int b = 0; b < numberOfColumns; b++)
                {
                    if (mainMatrix[a, b] != null)
                    {
                        shufflePosition.Add(new Vector2(a, b));
                        shuffleList.Add(mainMatrix[a, b] as GemScript);
                        mainMatrix[a, b].MoveOutLeaf(0);
                        mainMatrix[a, b] = null;
                    }
                }
            }
            // Same collection for the jelly layer, kept in separate local lists so the two layers
            // are put back independently and at different speeds.
            for (int a = 0; a < numberOfRows; a++)
            {
                for (int b = 0; b < numberOfColumns; b++)
                {
                    if (jellyMatrix[a, b] != null)
                    {
                        shufflePositionLeaf.Add(new Vector2(a, b));
                        shuffleListLeaf.Add(jellyMatrix[a, b]);
                        jellyMatrix[a, b].MoveOutLeaf(0);
                        jellyMatrix[a, b] = null;
                    }
                }
            }
            // One second passes between the out phase and the back phase.
            yield return new WaitForSeconds(1f);
            // randomGem is a running index into the piece lists. They were filled in the same
            // order as the position lists, so each piece goes back to the cell it was taken from;
            // for example, the third recorded position receives the third recorded piece.
            int randomGem=0;
            foreach (Vector2 pozition in shufflePositionLeaf)
            {
                // Jelly pieces get both placeInMatrix and targetPlaceInMatrix set to their cell.
                // Only pieces not marked for destroy replay MoveBackLeaf; marked ones are put back
                // into the matrix without it.
                jellyMatrix[(int)pozition.x, (int)pozition.y] = shuffleListLeaf[randomGem];
                jellyMatrix[(int)pozition.x, (int)pozition.y].placeInMatrix = pozition;
                jellyMatrix[(int)pozition.x, (int)pozition.y].targetPlaceInMatrix = pozition;
                if ( jellyMatrix[(int)pozition.x, (int)pozition.y] != null && !jellyMatrix[(int)pozition.x, (int)pozition.y].markedForDestroy)
                {
                    jellyMatrix[(int)pozition.x, (int)pozition.y].MoveBackLeaf();
                }
                randomGem++;
                // Three yields per jelly piece make the pieces return one after another instead of
                // all in one frame.
                yield return null;
                yield return null;
                yield return null;
            }
            // Short pause between the jelly layer and the gem layer coming back.
            yield return new WaitForSeconds(.2f);
            randomGem = 0;
            foreach (Vector2 pozition in shufflePosition)
            {
                // Gems are put back into their recorded cells and replay MoveBackLeafRegular, one
                // frame apart.
                mainMatrix[(int)pozition.x, (int)pozition.y] = shuffleList[randomGem];
                if(mainMatrix[(int)pozition.x, (int)pozition.y] != null)
                {
                    mainMatrix[(int)pozition.x, (int)pozition.y].MoveBackLeafRegular();
                }
                randomGem++;
                yield return null;
            }

			// Waits for movingGems to drain but gives up after 5 seconds of game time, so the
			// coroutine cannot stall forever if the list never empties. Two yields per pass mean
			// the count is read every second frame.
			float startTime = Time.time;
            while(movingGems.Count != 0 && startTime + 5 > Time.time)
            {
                yield return null;
                yield return null;
            }
            yield return new WaitForSeconds(.3f);

            // Once the board has settled, shuffling ends, the chain and hole checks are raised,
            // infectOnlyOne is cleared, the shared lists are emptied and CheckForAvaiableMoves
            // runs.
            shuffling = false;
            checkChains = true;
            infectOnlyOne = false;
            checkHoles = true;
            shuffleList = new List<GemScript>();
            shufflePosition = new List<Vector2>();
            shufflePositionLeaf = new List<Vector2>();
            shuffleListLeaf = new List<GemScript>();
            CheckForAvaiableMoves();
        }

        /// <summary>
        /// Plays "LeavesAnimation" on the childAnimation of each jelly piece. Empty cells and
        /// pieces marked for destroy are skipped.
        /// </summary>
        private void AnimateJellyMatrix()
        {
            for (int a = 0; a < numberOfRows; a++)
            {
                for (int b = 0; b < numberOfColumns; b++)
                {
                    if (jellyMatrix[a, b] != null && !jellyMatrix[a, b].markedForDestroy)
                    {
                        jellyMatrix[a, b].childAnimation.Play("LeavesAnimation");
                    }
                }
            }
        }

        /// <summary>
        /// Fills empty cells in one pass by parsing each FindPathToFall result as a '|'-separated
        /// list of "x:y" entries whose first entry is the source cell. A result with neither
        /// NemaLoptice nor DEADEND moves the gem at the source along the path. A result with
        /// NemaLoptice but not DEADEND spawns a new gem in the source column. DEADEND leaves the
        /// cell empty.
        /// </summary>
        void FillTable()
        {

          
            // tableFillWithoutMove counts calls on teleport levels outside the end of game. It is
            // bumped before the restarting check, so calls that return early are counted too.
            if (teleports != null && !endOfGame)
            {
                tableFillWithoutMove += 1;
            }

            // While restarting, nothing is filled and none of the flags further down change.
            if (restarting)
            {
                return;
            }
                
            // moveEnd is set and checkHoles cleared at the start of every real fill. On teleport
            // levels checkHoles may be raised again below.
            moveEnd = true;


            GemScript tempGemScript;

            Quaternion spawnRotation = Quaternion.identity;

            int lastVisitedRows = 0, lastVisitedColumn = 0;
            bool isFull;

            checkHoles = false;

            int overRowsCnt = 0;
            int numTemp = 1;
            bool searchingForPath;
            string tempRasult;
            string[] tempSplit;

            // numTemp, either 1 or -1, is passed as the third argument of FindPathToFall for every
            // cell in this call.
            if (lastVisitedColumn == 8)
            {
                numTemp = -1;
            }
            else if (lastVisitedColumn == 0)
            {
                numTemp = 1;
            }
            else if (UnityEngine.Random.Range(0, 100) > 50)
            {
                numTemp = -1;
            }

            int aaaTemp = 0;
            aaaTemp += 1;

            // everyOther flips on every call on teleport levels, so checkHoles is raised on every
            // second fill. Starting from false, calls 1, 2 and 3 give true, false, true.
            if (teleports != null)
            {
                everyOther = !everyOther;
                if (everyOther)
                {
                    checkHoles = true;
                }

                // _teleportList is visited list by list in stored order; each Vector2 holds the
                // column in x and the row in y.
                foreach (List<Vector2> array in _teleportList)
                {
                    foreach (Vector2 aray in array)
                    {
                        lastVisitedColumn = (int)aray.x;
                        lastVisitedRows = (int)aray.y;
                        // A false result from checkPositionInMatrix marks the cell as one to fill.
                        // overRowsCnt and searchingForPath start out as if a new gem will be
                        // needed and are undone below when a source gem is found.
                        if (!checkPositionInMatrix(lastVisitedColumn, lastVisitedRows))
                        {
                            overRowsCnt += 1;
                            isFull = false;
                            searchingForPath = true;
                            tempRasult = FindPathToFall(lastVisitedColumn, lastVisitedRows, numTemp);
                            tempSplit = tempRasult.Split('|');
                            // A source gem was found, so the spawn below is cancelled by clearing
                            // searchingForPath.
                            if (!tempRasult.Contains("NemaLoptice") && !tempRasult.Contains("DEADEND"))
                            {
                                overRowsCnt -= 1;
                                searchingForPath = false;
                                // The first entry names the source cell. A stone-like gem
                                // (IsLikeStone) is left where it is. Because searchingForPath is
                                // already false, no new gem is spawned for this cell either.
                                tempGemScript = mainMatrix[int.Parse(tempSplit[0].Split(':')[0]), int.Parse(tempSplit[0].Split(':')[1])];
                                if (!tempGemScript.typeOfGem.IsLikeStone())
                                {
                                    tempGemScript.targetPlaceInMatrix = new Vector2(lastVisitedColumn, lastVisitedRows);
                                    // Each "teleport" marker is followed by the cell it leads to,
                                    // and the two entries become one path point. Sizing the array
                                    // as parts minus markers leaves exactly one slot after the
                                    // loop for the target. Example: "3:5|3:4|teleport|6:8|6:7" has
                                    // 5 parts and 1 marker, so Path gets 4 slots: (3,4), (-6,-8),
                                    // (6,7), then the target.
                                    int sizeOfParch = Regex.Matches(tempRasult, "teleport").Count;
                                    tempGemScript.Path = new Vector2[tempSplit.Length - sizeOfParch];
                                    int duzinaPutanje = 0;
                                    for (int a = 1; a < tempSplit.Length; a++)
                                    {
                                        if (tempSplit[a].Contains("teleport"))
                                        {
                                            // Teleport destinations are stored with both
                                            // coordinates negated, which sets them apart from
                                            // ordinary cell indices, since those are never
                                            // negative. The ++a consumes the destination entry so
                                            // the loop does not read it a second time.
                                            tempGemScript.Path[duzinaPutanje] = new Vector2(-float.Parse(tempSplit[++a].Split(':')[0], CultureInfo.InvariantCulture), -float.Parse(tempSplit[a].Split(':')[1], CultureInfo.InvariantCulture));
                                        }
                                        else
                                        {
                                            tempGemScript.Path[duzinaPutanje] = new Vector2(float.Parse(tempSplit[a].Split(':')[0], CultureInfo.InvariantCulture), float.Parse(tempSplit[a].Split(':')[1], CultureInfo.InvariantCulture));
                                        }
                                        duzinaPutanje++;
                                    }
                                    // The last slot always holds the target cell, so every path
                                    // ends where the gem is meant to settle.
                                    tempGemScript.Path[tempGemScript.Path.Length - 1] = new Vector2(lastVisitedColumn, lastVisitedRows);
                                    tempGemScript.moving = true;
                                    tempGemScript.speed = fallingSpeed;
                                    tempGemScript.moveDirection = new Vector2(0, 0);
                                    // moveDirection is the sign, per axis, of the first path point
                                    // relative to the gem's current cell. Example: placeInMatrix
                                    // (3,5) and Path[0] (3,4) give (0,-1); a diagonal first step
                                    // sets both components.
                                    if (tempGemScript.Path[0].x > tempGemScript.placeInMatrix.x)
                                        tempGemScript.moveDirection.x = 1;
                                    else if (tempGemScript.Path[0].x < tempGemScript.placeInMatrix.x)
                                        tempGemScript.moveDirection.x = -1;
                                    if (tempGemScript.Path[0].y > tempGemScript.placeInMatrix.y)
                                        tempGemScript.moveDirection.y = 1;
                                    else if (tempGemScript.Path[0].y < tempGemScript.placeInMatrix.y)
                                        tempGemScript.moveDirection.y = -1;
                                    // The source cell is cleared here, before the gem has actually
                                    // moved away from it.
                                    mainMatrix[int.Parse(tempSplit[0].Split(':')[0]), int.Parse(tempSplit[0].Split(':')[1])] = null;

                                    movingGems.Add(tempGemScript);
                                }
                            }
                            // Reached when the result carries NemaLoptice. A new gem is created in
                            // the source entry's column, at row numberOfRows - 1 plus that
                            // column's overTable value, which puts it at or beyond the last row
                            // index.
                            if (!isFull && searchingForPath && !tempRasult.Contains("DEADEND"))
                            {
                                tempGemScript = (Instantiate(gemObject, new Vector3(int.Parse(tempSplit[0].Split(':')[0]), numberOfRows + overTable[int.Parse(tempSplit[0].Split(':')[0])] - 1, 0), spawnRotation) as GameObject).GetComponent<GemScript>();
                                tempGemScript.transform.parent = gemHolder;
                                // placeInMatrix matches the spawn position, so moveDirection below
                                // is measured from there.
                                tempGemScript.placeInMatrix = new Vector2(int.Parse(tempSplit[0].Split(':')[0]), numberOfRows + overTable[int.Parse(tempSplit[0].Split(':')[0])] - 1);
                                tempGemScript.targetPlaceInMatrix = new Vector2(lastVisitedColumn, lastVisitedRows);
                                tempGemScript.moving = true;

                                int sizeOfParch = Regex.Matches(tempRasult, "teleport").Count;
                                tempGemScript.Path = new Vector2[tempSplit.Length - sizeOfParch];
                                int duzinaPutanje = 0;
                                for (int i = 1; i < tempSplit.Length; i++)
                                {

                                    if (tempSplit[i].Contains("teleport"))
                                    {
                                        tempGemScript.Path[duzinaPutanje++] = new Vector2(-float.Parse(tempSplit[++i].Split(':')[0], CultureInfo.InvariantCulture), -float.Parse(tempSplit[i].Split(':')[1], CultureInfo.InvariantCulture));
                                    }
                                    else
                                    {
                                        // For spawned gems the ordinary path points get 1 added to
                                        // y; teleport points are negated without that offset.
                                        // Example: "2:7|2:6" gives Path (2,7) followed by the
                                        // target.
                                        tempGemScript.Path[duzinaPutanje++] = new Vector2(float.Parse(tempSplit[i].Split(':')[0], CultureInfo.InvariantCulture), float.Parse(tempSplit[i].Split(':')[1], CultureInfo.InvariantCulture) + 1);
                                    }
                                }
                                tempGemScript.Path[tempGemScript.Path.Length - 1] = new Vector2(lastVisitedColumn, lastVisitedRows);
                                tempGemScript.speed = fallingSpeed;
                                tempGemScript.moveDirection = new Vector2(0, 0);
                                if (tempGemScript.Path[0].x > tempGemScript.placeInMatrix.x)
                                    tempGemScript.moveDirection.x = 1;
                                else if (tempGemScript.Path[0].x < tempGemScript.placeInMatrix.x)
                                    tempGemScript.moveDirection.x = -1;
                                if (tempGemScript.Path[0].y > tempGemScript.placeInMatrix.y)
                                    tempGemScript.moveDirection.y = 1;
                                else if (tempGemScript.Path[0].y < tempGemScript.placeInMatrix.y)
                                    tempGemScript.moveDirection.y = -1;
                                
                                // The kind of the new piece comes from DecideDropType for the
                                // target column.
                                GemTypeEnum temp = GemTypeEnum.Regular;
                                temp = DecideDropType(lastVisitedColumn);
                                // On bring-down levels bringFromPrevious counts spawns since the
                                // last DropDown piece and is reset to 0 when one spawns.
                                // DecideDropType reads it to raise the DropDown chance.
                                if (LevelTypeContains(GameTypes.BringDownTime) || LevelTypeContains(GameTypes.BringDownTurns))
                                {
                                    if (temp != GemTypeEnum.DropDown)
                                    {
                                        bringFromPrevious += 1;
                                    }
                                }
                                // Each kind passes its own colour and code to OfarbajSe.
                                // KillerBomb and Chameleon also call ActivateBomb(bombDefault) or
                                // ActivateChameleon. BoxOnBottom and MedKit raise boxOnScreen and
                                // medKitOnScreen, and DecideDropType uses those counters to cap
                                // drops.
                                switch (temp)
                                {
                                    case GemTypeEnum.DropDown:
                                        {
                                            tempGemScript.OfarbajSe(0, "A");
                                            bringFromPrevious = 0;
                                            break;
                                        }
                                    case GemTypeEnum.Gate:
                                        {
                                            tempGemScript.OfarbajSe( 0, 15);
                                            break;
                                        }
                                    case GemTypeEnum.KillerBomb:
                                        {
                                            tempGemScript.OfarbajSe(UnityEngine.Random.Range(0, numberOfDifferentColors), 17);
                                            tempGemScript.ActivateBomb(bombDefault);
                                            break;
                                        }
                                    case GemTypeEnum.Chameleon:
                                        {
                                            tempGemScript.OfarbajSe(UnityEngine.Random.Range(0, numberOfDifferentColors), 20);
                                            tempGemScript.ActivateChameleon();
                                            break;
                                        }
                                    case GemTypeEnum.MagicBreaker:
                                        {
                                            tempGemScript.OfarbajSe(0, 19);
                                            break;
                                        }
                                    case GemTypeEnum.ResourcesDrop:
                                        {
                                            tempGemScript.OfarbajSe(UnityEngine.Random.Range(0, numberOfDifferentColors), 23);
                                            break;
                                        }
                                    case GemTypeEnum.Key:
                                        {
                                            // Key pieces always pass 1 as the first argument.
                                            int stars = 1;
                                            tempGemScript.OfarbajSe(stars, 21);
                                            break;
                                        }
                                    case GemTypeEnum.BoxOnBottom:
                                        {
                                            tempGemScript.OfarbajSe(0, 22);
                                            boxOnScreen += 1;
                                            break;
                                        }
                                    case GemTypeEnum.MedKit:
                                        {
                                            tempGemScript.OfarbajSe( 0, 24);
                                            medKitOnScreen += 1;
                                            break;
                                        }
                                    default:
                                        {
                                            // Regular pieces take colorToSave when a saved colour
                                            // is pending; otherwise they get a weighted pick from
                                            // DecideDropColor.
                                            tempGemScript.OfarbajSe(savedColorExists ? (int)colorToSave : DecideDropColor(), 0);
                                            break;
                                        }
                                }
                                // savedColorExists is cleared after every spawned gem, so a saved
                                // colour reaches at most one gem.
                                savedColorExists = false;
                                movingGems.Add(tempGemScript);
                            }
                        }
                    }
                }

            }
            else
            {
                // Without teleports the whole grid is scanned: row y in the outer loop and column
                // x inside, so every column of a row is handled before the next row. The per-cell
                // handling mirrors the teleport branch with (x, y) as the target.
                for (int y = 0; y < numberOfRows; y++)
                {
                    for (int x = 0; x < numberOfColumns; x++)
                    {
                        if (!checkPositionInMatrix(x, y))
                        {
                            overRowsCnt += 1;
                            isFull = false;
                            searchingForPath = true;
                            tempRasult = FindPathToFall(x, y, numTemp);
                            tempSplit = tempRasult.Split('|');
                            if (!tempRasult.Contains("NemaLoptice") && !tempRasult.Contains("DEADEND"))
                            {
                                overRowsCnt -= 1;
                                searchingForPath = false;
                                tempGemScript = mainMatrix[int.Parse(tempSplit[0].Split(':')[0]), int.Parse(tempSplit[0].Split(':')[1])];

                                if (!tempGemScript.typeOfGem.IsLikeStone())
                                {
                                    tempGemScript.targetPlaceInMatrix = new Vector2(x, y);
                                    int sizeOfParch = Regex.Matches(tempRasult, "teleport").Count;
                                    tempGemScript.Path = new Vector2[tempSplit.Length - sizeOfParch];
                                    int duzinaPutanje = 0;
                                    for (int i = 1; i < tempSplit.Length; i++)
                                    {
                                        if (tempSplit[i].Contains("teleport"))
                                        {
                                            tempGemScript.Path[duzinaPutanje] = new Vector2(-float.Parse(tempSplit[++i].Split(':')[0], CultureInfo.InvariantCulture), -float.Parse(tempSplit[i].Split(':')[1], CultureInfo.InvariantCulture));
                                        }
                                        else
                                        {
                                            tempGemScript.Path[duzinaPutanje] = new Vector2(float.Parse(tempSplit[i].Split(':')[0], CultureInfo.InvariantCulture), float.Parse(tempSplit[i].Split(':')[1], CultureInfo.InvariantCulture));
                                        }
                                        duzinaPutanje++;
                                    }
                                    tempGemScript.Path[tempGemScript.Path.Length - 1] = new Vector2(x, y);
                                    tempGemScript.moving = true;
                                    tempGemScript.speed = fallingSpeed;
                                    tempGemScript.moveDirection = new Vector2(0, 0);
                                    if (tempGemScript.Path[0].x > tempGemScript.placeInMatrix.x)
                                        tempGemScript.moveDirection.x = 1;
                                    else if (tempGemScript.Path[0].x < tempGemScript.placeInMatrix.x)
                                        tempGemScript.moveDirection.x = -1;
                                    if (tempGemScript.Path[0].y > tempGemScript.placeInMatrix.y)
                                        tempGemScript.moveDirection.y = 1;
                                    else if (tempGemScript.Path[0].y < tempGemScript.placeInMatrix.y)
                                        tempGemScript.moveDirection.y = -1;
                                    mainMatrix[int.Parse(tempSplit[0].Split(':')[0]), int.Parse(tempSplit[0].Split(':')[1])] = null;

                                    movingGems.Add(tempGemScript);
                                }
                            }
                            if (!isFull && searchingForPath && !tempRasult.Contains("DEADEND"))
                            {
                                
                                tempGemScript = (Instantiate(gemObject, new Vector3(int.Parse(tempSplit[0].Split(':')[0]), numberOfRows + overTable[int.Parse(tempSplit[0].Split(':')[0])] - 1, 0), spawnRotation) as GameObject).GetComponent<GemScript>();
                                tempGemScript.transform.parent = gemHolder;
                                tempGemScript.placeInMatrix = new Vector2(int.Parse(tempSplit[0].Split(':')[0]), numberOfRows + overTable[int.Parse(tempSplit[0].Split(':')[0])] - 1);
                                tempGemScript.targetPlaceInMatrix = new Vector2(x, y);
                                tempGemScript.moving = true;
                                int sizeOfParch = Regex.Matches(tempRasult, "teleport").Count;
                                tempGemScript.Path = new Vector2[tempSplit.Length - sizeOfParch];
                                int duzinaPutanje = 0;
                                for (int i = 1; i < tempSplit.Length; i++)
                                {
                                    if (tempSplit[i].Contains("teleport"))
                                    {
                                        tempGemScript.Path[duzinaPutanje++] = new Vector2(-float.Parse(tempSplit[++i].Split(':')[0], CultureInfo.InvariantCulture), -float.Parse(tempSplit[i].Split(':')[1], CultureInfo.InvariantCulture));
                                    }
                                    else
                                    {
                                        // Same +1 offset on ordinary path points for spawned gems
                                        // as in the teleport branch.
                                        tempGemScript.Path[duzinaPutanje++] = new Vector2(float.Parse(tempSplit[i].Split(':')[0], CultureInfo.InvariantCulture), float.Parse(tempSplit[i].Split(':')[1], CultureInfo.InvariantCulture)+1);
                                    }
                                }
                                tempGemScript.Path[tempGemScript.Path.Length - 1] = new Vector2(x, y);
                                tempGemScript.speed = fallingSpeed;
                                tempGemScript.moveDirection = new Vector2(0, 0);
                                if (tempGemScript.Path[0].x > tempGemScript.placeInMatrix.x)
                                    tempGemScript.moveDirection.x = 1;
                                else if (tempGemScript.Path[0].x < tempGemScript.placeInMatrix.x)
                                    tempGemScript.moveDirection.x = -1;
                                if (tempGemScript.Path[0].y > tempGemScript.placeInMatrix.y)
                                    tempGemScript.moveDirection.y = 1;
                                else if (tempGemScript.Path[0].y < tempGemScript.placeInMatrix.y)
                                    tempGemScript.moveDirection.y = -1;
                                GemTypeEnum temp = GemTypeEnum.Regular;
                                temp = DecideDropType(x);
                                if (LevelTypeContains(GameTypes.BringDownTime) || LevelTypeContains(GameTypes.BringDownTurns))
                                {
                                    if (temp != GemTypeEnum.DropDown)
                                    {
                                        bringFromPrevious += 1;
                                    }
                                }
                                switch (temp)
                                {
                                    // Unlike the teleport branch, DropDown, Gate and BoxOnBottom
                                    // pieces get a random colour here instead of 0.
                                    case GemTypeEnum.DropDown:
                                        {
                                            tempGemScript.OfarbajSe(UnityEngine.Random.Range(0, numberOfDifferentColors), "A");
                                            bringFromPrevious = 0;
                                            break;
                                        }
                                    case GemTypeEnum.Gate:
                                        {
                                            tempGemScript.OfarbajSe(UnityEngine.Random.Range(0, numberOfDifferentColors), 15);
                                            break;
                                        }
                                    case GemTypeEnum.KillerBomb:
                                        {
                                            tempGemScript.OfarbajSe(UnityEngine.Random.Range(0, numberOfDifferentColors), 17);
                                            tempGemScript.ActivateBomb(bombDefault);
                                            break;
                                        }
                                    case GemTypeEnum.Chameleon:
                                        {
                                            tempGemScript.OfarbajSe(UnityEngine.Random.Range(0, numberOfDifferentColors), 20);
                                            tempGemScript.ActivateChameleon();
                                            break;
                                        }
                                    case GemTypeEnum.MagicBreaker:
                                        {
                                            tempGemScript.OfarbajSe(0, 19);
                                            break;
                                        }
                                    case GemTypeEnum.ResourcesDrop:
                                        {
                                            tempGemScript.OfarbajSe(UnityEngine.Random.Range(0, numberOfDifferentColors), 23);
                                            break;
                                        }
                                    case GemTypeEnum.Key:
                                        {
                                            int stars = 1;
                                            tempGemScript.OfarbajSe( stars, 21);
                                            break;
                                        }
                                    case GemTypeEnum.BoxOnBottom:
                                        {
                                            tempGemScript.OfarbajSe(UnityEngine.Random.Range(0, numberOfDifferentColors), 22);
                                            boxOnScreen += 1;
                                            break;
                                        }
                                    case GemTypeEnum.MedKit:
                                        {
                                            tempGemScript.OfarbajSe( 0, 24);
                                            medKitOnScreen += 1;
                                            break;
                                        }
                                    default:
                                        {
                                            tempGemScript.OfarbajSe(savedColorExists?(int)colorToSave:DecideDropColor(), 0);
                                            break;
                                        }
                                }
                                savedColorExists = false;
                                movingGems.Add(tempGemScript);
                            }
                        }
                    }
                }
            }
            // overTable is replaced with a fresh zeroed array after each fill, so per-column spawn
            // offsets do not carry into the next call.
            overTable = new int[numberOfColumns];

            // destroyBombAgain is cleared once the cell at wherebomb holds a gem. If that gem is a
            // Bomb not marked for destroy, it is set moving. If the cell is still empty, the flag
            // stays set and the check repeats on the next fill.
            if (destroyBombAgain)
            {
                if (mainMatrix[(int)wherebomb.x, (int)wherebomb.y] != null)
                {
                    destroyBombAgain = false;
                    if (!mainMatrix[(int)wherebomb.x, (int)wherebomb.y].markedForDestroy)
                    {
                        if(mainMatrix[(int)wherebomb.x, (int)wherebomb.y].typeOfGem.GemType == GemTypeEnum.Bomb)
                            mainMatrix[(int)wherebomb.x, (int)wherebomb.y].moving = true;
                    }
                }
            }
            // With destroyAgain, the ActivateColorBombAgain coroutine is started by name and
            // checkForMoves and checkChains are left as they were; otherwise both flags are
            // raised.
            if (destroyAgain)
            {
                StartCoroutine("ActivateColorBombAgain");
            }
            else
            {
                checkForMoves = true;
                checkChains = true;
            }
        }

        /// <summary>
        /// Weighted colour pick. It draws num from 0 to totalProb, walks colorProb with a running
        /// sum, and returns the first entry whose cumulative probability exceeds num, using its
        /// color when set and its index otherwise. Example: probs 2, 1, 1 with num 2.5 fail at
        /// entry 0 (2.5 &lt; 2 is false, sum becomes 2) and succeed at entry 1 (2.5 &lt; 3).
        /// </summary>
        int DecideDropColor()
        {
            float num = UnityEngine.Random.Range(0f, totalProb);
            float sum = 0;
            for (int i = 0; i < numberOfDifferentColors; i++)
            {
                if (num < colorProb[i].prob + sum)
                {

                    return colorProb[i].color ?? i;
                }
                sum += colorProb[i].prob;
            }
            // Returned when num is not below any running sum, for instance when the draw lands
            // exactly on totalProb, since the float Random.Range includes its upper end.
            return 0;
        }

        /// <summary>
        /// Picks the kind of a new piece for column indKol by testing rules in a fixed order and
        /// returning the first that fires, with Regular as the fallback. Several rules draw
        /// Random.Range(0, n + rate) &gt;= n, where n is numberOfDifferentColors. That fires with a
        /// chance of about rate / (n + rate); with 5 colours and a rate of 1, about 1 in 6.
        /// </summary>
        GemTypeEnum DecideDropType(int indKol)
        {
            // Guaranteed DropDown on bring-down levels when all of these hold: pieces remain to
            // spawn, none is on screen, bringDownNumber exceeds bringDownOnScreen, and this
            // column's bringDownStartPos is not -1.
            if (LevelTypeContains(GameTypes.BringDownTime) || LevelTypeContains(GameTypes.BringDownTurns))
            {
                if (bringDownNumberToSpawn > 0)
                {
                    if (bringDownNumber - bringDownOnScreen > 0)
                    {
                        if (bringDownOnScreen == 0)
                        {
                            if (bringDownNumber - bringDownOnScreen > 0)
                            {
                                if (bringDownStartPos[indKol] != -1)
                                {
                                    return GemTypeEnum.DropDown;
                                }
                            }
                        }
                    }
                }
            }
            // MedKit is only considered on battle levels, and only while fewer than 2 are on
            // screen.
            if (LevelTypeContains(GameTypes.BattleTime) || LevelTypeContains(GameTypes.BattleTurns))
            {
                if (medKitDropRate != 0 && medKitOnScreen < 2)
                {
                    if (UnityEngine.Random.Range(0f, numberOfDifferentColors + medKitDropRate) >= numberOfDifferentColors)
                    {
                        return GemTypeEnum.MedKit;
                    }
                }
            }
            // MagicBreaker uses the same draw with gemFallProbability and has no on-screen cap.
            if (gemFallProbability != 0)
            {
                if (UnityEngine.Random.Range(0f, numberOfDifferentColors + gemFallProbability) >= numberOfDifferentColors)
                {
                    return GemTypeEnum.MagicBreaker;
                }
            }
            // KillerBomb is capped by bombOnScreen being below 2.
            if (bombDropRate != 0 && bombOnScreen < 2)
            {
                if (UnityEngine.Random.Range(0f, numberOfDifferentColors + bombDropRate) >= numberOfDifferentColors)
                {
                    return GemTypeEnum.KillerBomb;
                }
            }
            // Chameleon is forced, regardless of the draw, whenever chameleonRate exceeds 99.
            if ((chameleonRate != 0 && UnityEngine.Random.Range(0f, numberOfDifferentColors + chameleonRate) >= numberOfDifferentColors) || chameleonRate > 99f)
            {
                return GemTypeEnum.Chameleon;
            }
            // Resource and key drops are skipped when LoadLevel contains "Enemy" or "Gate".
            // onThree raises the resource chance by 20% when the level's starsNumber is 3, or is 1
            // without moreStars.
            if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate"))
            {
                float onThree = 1;
                if ((LevelsManager.activeObject.levelsList[LoadLevel].starsNumber == 1 && !LevelsManager.activeObject.levelsList[LoadLevel].moreStars) || LevelsManager.activeObject.levelsList[LoadLevel].starsNumber == 3)
                {
                    onThree = 1.2f;
                }
                // Only after level 6 and outside the end of game. The chance in percent is 0.5 ×
                // percentOfRes × onThree; for example, percentOfRes 4 with onThree 1.2 gives 2.4%.
                if (lvlNum>6 && UnityEngine.Random.Range(0f, 100) < 0.5f * percentOfRes * onThree && !endOfGame)
                {
                    return GemTypeEnum.ResourcesDrop;
                }
                // The integer Random.Range(0, 100) yields 0 to 99, so with no boxes on screen or
                // waiting to open only 98 and 99 pass, a 2% chance. Each box on screen or waiting
                // lowers it by one point. The level must also have starsNumber other than 3, with
                // moreStars or starsNumber other than 1.
                if (LevelsManager.activeObject.levelsList[LoadLevel].starsNumber != 3 && (LevelsManager.activeObject.levelsList[LoadLevel].moreStars || LevelsManager.activeObject.levelsList[LoadLevel].starsNumber != 1) && lvlNum > 6 && UnityEngine.Random.Range(0, 100) > 97 + boxOnScreen + boxToOpen)
                {
                    // Boxes on screen plus boxes to open must stay below 2, or below 3 with
                    // PlayerScript.extraKey.
                    if (boxToOpen + boxOnScreen < 2 + (PlayerScript.extraKey ? 1 : 0) && !endOfGame)
                    {
                        return GemTypeEnum.Key;
                    }
                }
            }
            // Late DropDown needs bringFromPrevious above 30, a piece still to bring down and a
            // valid start column. The chance in percent is 5 + bringFromPrevious / 10 - 2 ×
            // bringDownOnScreen; with 40 spawns since the last and 1 on screen that is 5 + 4 - 2 =
            // 7, so draws 0 to 6 pass.
            if (LevelTypeContains(GameTypes.BringDownTime) || LevelTypeContains(GameTypes.BringDownTurns))
            {
                if (UnityEngine.Random.Range(0, 100) < (5 + (bringFromPrevious / 10f) - bringDownOnScreen * 2) && bringFromPrevious > 30 && bringDownNumber - bringDownOnScreen > 0 && bringDownStartPos[indKol] != -1)
                {
                    return GemTypeEnum.DropDown;
                }
            }
            return GemTypeEnum.Regular;
        }
    }
}
