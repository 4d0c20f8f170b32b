/*
 * Clears a cross of gems centred on one board cell and removes jelly from cells, as part of the
 * in-game manager. DestroyHorizontalAndVertical works outward from the centre along its row and
 * then its column. It marks each eligible gem with flags and adds it to movingGems rather than
 * removing it, breaks stones, thaws frozen gems, and scores each axis through AddPoints. The
 * alreadyChecked flag on each gem stops a gem being taken twice, both across the four sweeps and
 * in the board-wide colour scans that a SpecialSuper gem sets off. BreakJelly starts the
 * BreakStuff coroutine, which one frame later either removes a single jelly or turns another jelly
 * type into a single jelly, and updates totalJelly and the jelly progress UI.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using MyNamespace;

namespace MyNamespace
{
    public partial class InGameManager : MonoBehaviour
    {
        /// <summary>
        /// Marks the eligible gems on the row and column through pozition. The centre gem is only
        /// read and never marked, so the cell at pozition must hold a gem, or the reads of
        /// mainMatrix there fail. Both coordinates are truncated to ints for indexing, and brojka
        /// is passed unchanged to both PlayRowOrColumnBlast calls. The row is swept and scored
        /// first, then the column, and ringE is not reset in between.
        /// </summary>
        public void DestroyHorizontalAndVertical(Vector2 pozition, int brojka)
        {
            // The sweep indices are declared up front; how far each sweep actually got is recorded
            // separately in ringB and ringO.
            int i;
            int j;
            int k;
            int l;
            // Started by name, so the camera animation runs alongside this method, which does all
            // its marking within the current frame without waiting for it.
            StartCoroutine("PlayBombCameraAnimation");
            GemScript gemScript;
            // Colour reference for any SpecialSuper gem caught in a sweep: its board-wide scan
            // matches the centre gem's colour, not the SpecialSuper gem's own colour.
            Gem thisGemType = mainMatrix[(int)pozition.x, (int)pozition.y].typeOfGem;

            // Chain numbering restarts at zero for each direction. With the centre at x=3 and gems
            // at x=4, 5 and 6, the forward sweep gives them 0, 1 and 2. Stones and skipped bombs
            // take no number.
            int horizontalChainCount = 0;
            // Sum of the pointValue of the gems marked on the current axis; it is reset before the
            // column sweeps, so only the column total reaches the final AddPoints.
            int pointPerGem = 0;
            // ringB ends at the highest index a forward sweep reached and ringO at the lowest
            // index a backward sweep reached; both go to PlayRowOrColumnBlast. ringE counts marked
            // gems across both axes, plus the centre.
            int ringB = 0, ringE = 0, ringO = 0;
            // Forward row sweep from the centre column up to numberOfColumns - 1. Empty cells,
            // skipped gems and stones do not stop it; only a MagicBreaker does.
            for (i = (int)pozition.x; i < numberOfColumns; i++)
            {
                // Assigned before any check, so after the loop ringB is numberOfColumns - 1, or
                // the column of the MagicBreaker where the sweep stopped.
                ringB = i;
                // Excludes the centre cell itself, empty cells and gems already marked for
                // destroy.
                if (i != (int)pozition.x && mainMatrix[i, (int)pozition.y] != null && !mainMatrix[i, (int)pozition.y].markedForDestroy)
                {
                    gemScript = mainMatrix[i, (int)pozition.y];
                    // Gems already taken by an earlier sweep or scan, gems protected this turn and
                    // dead gems are left alone. Only gems passing this check can be broken, thawed
                    // or marked.
                    if (!gemScript.alreadyChecked && !gemScript.dontDestroyThisTurn && !gemScript.typeOfGem.IsDead())
                    {
                        // Gems that cannot be destroyed drop to the Frozen and FrozenKillerBomb
                        // branches at the end of this chain; any other indestructible gem is
                        // passed over and the sweep continues past it.
                        if (gemScript.typeOfGem.CanBeDestroyed())
                        {
                            if (!gemScript.alreadyChecked)
                            {
                                // A bomb whose counter is at zero is left on the board unmarked,
                                // and the sweep moves on to the next cell.
                                if (gemScript.typeOfGem.GemType == GemTypeEnum.Bomb && gemScript.bombCounter == 0)
                                {
                                    continue;
                                }
                                else if (gemScript.typeOfGem.IsStone())
                                {
                                    // Stones are broken in place instead of being marked, so they
                                    // add no points, no ringE count and no chain number.
                                    gemScript.BreakStone();
                                }
                                else
                                {
                                    // Marks the gem: moving and chainSuccessful are set, and
                                    // movingGems collects it. Setting alreadyChecked here keeps
                                    // the later sweeps and colour scans from taking it again.
                                    if (!gemScript.alreadyChecked)
                                    {
                                        ringE++;
                                        gemScript.alreadyChecked = true;
                                        gemScript.dontNotifyNeighbours = true;
                                        pointPerGem += gemScript.pointValue;
                                        gemScript.moving = true;
                                        // numberInChain receives the counter before the increment,
                                        // so numbering is 0-based within the direction.
                                        gemScript.numberInChain = horizontalChainCount++;
                                        gemScript.chainSuccessful = true;
                                        gemScript.alreadyChecked = true;
                                        movingGems.Add(gemScript);
                                        // A MagicBreaker is marked like any other gem, but it ends
                                        // this direction's sweep. Gems beyond it are untouched,
                                        // and ringB stays at its column.
                                        if (gemScript.typeOfGem.GemType == GemTypeEnum.MagicBreaker)
                                        {
                                            break;
                                        }
                                        else if (gemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
                                        {
                                            // destroyedContagious is a shared field; this method
                                            // only ever sets it to true and never clears it.
                                            destroyedContagious = true;
                                        }
                                    }
                                    // A SpecialSuper gem, once marked, also takes every unmarked
                                    // gem on the board that has the centre gem's colour.
                                    if (gemScript.typeOfGem.GemType == GemTypeEnum.SpecialSuper)
                                    {
                                        gemScript.superRegularDestroy = true;
                                        GemScript gemScriptNested;
                                        // Separate chain numbering for gems found by the colour
                                        // scan. Its value also tells the fallback below whether
                                        // the scan found anything.
                                        int counterNested = 0;

                                        // Scans mainMatrix[z, w] with w running fastest, so chain
                                        // numbers go down each column before moving to the next
                                        // one.
                                        for (int z = 0; z < numberOfColumns; z++)
                                        {
                                            for (int w = 0; w < numberOfRows; w++)
                                            {
                                                if (mainMatrix[z, w] != null && !mainMatrix[z, w].markedForDestroy)
                                                {
                                                    gemScriptNested = mainMatrix[z, w];
                                                    // alreadyChecked keeps gems that a sweep has already
                                                    // marked, including the SpecialSuper gem itself,
                                                    // from being numbered again here.
                                                    if (gemScriptNested.typeOfGem.GemColor == thisGemType.GemColor && !gemScriptNested.alreadyChecked)
                                                    {
                                                        gemScriptNested.alreadyChecked = true;
                                                        gemScriptNested.moving = true;
                                                        gemScriptNested.numberInChain = counterNested++;
                                                        gemScriptNested.chainSuccessful = true;
                                                        if (gemScriptNested.typeOfGem.GemType == GemTypeEnum.Contagious)
                                                        {
                                                            destroyedContagious = true;
                                                        }
                                                        movingGems.Add(gemScriptNested);
                                                    }
                                                }
                                            }
                                        }

                                        // Fallback for when no gem of the centre's colour is left:
                                        // it tries other colours until one of them is found on the
                                        // board.
                                        int hj = 0;

                                        GemColorEnum newCol = thisGemType.gemColor;
                                        // hj++ < 12 caps the tries at 12, and each try is a full
                                        // board scan. Because the centre colour, Black and White
                                        // are stepped over, the same colour can be tried again
                                        // when few colours are in play.
                                        while (counterNested == 0 && hj++ < 12)
                                        {
                                            // Steps newCol to the next enum value and wraps to Red
                                            // once it reaches numberOfDifferentColors cast to the
                                            // enum. It keeps stepping while it lands on the
                                            // centre's colour, Black or White.
                                            do
                                            {
                                                newCol++;
                                                if (newCol >= (GemColorEnum)numberOfDifferentColors)
                                                {
                                                    newCol = GemColorEnum.Red;
                                                }
                                            } while (newCol == thisGemType.gemColor || newCol == GemColorEnum.Black || newCol == GemColorEnum.White || newCol == GemColorEnum.Black || newCol == GemColorEnum.White);

                                            // Same board scan as above, for the chosen colour.
                                            // counterNested keeps counting, and a count above zero
                                            // ends the while loop.
                                            for (int z = 0; z < numberOfColumns; z++)
                                            {
                                                for (int w = 0; w < numberOfRows; w++)
                                                {
                                                    if (mainMatrix[z, w] != null && !mainMatrix[z, w].markedForDestroy)
                                                    {
                                                        gemScriptNested = mainMatrix[z, w];
                                                        if (gemScriptNested.typeOfGem.GemColor == newCol && !gemScriptNested.alreadyChecked)
                                                        {
                                                            gemScriptNested.alreadyChecked = true;
                                                            gemScriptNested.moving = true;
                                                            gemScriptNested.numberInChain = counterNested++;
                                                            gemScriptNested.chainSuccessful = true;
                                                            movingGems.Add(gemScriptNested);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (gemScript.typeOfGem.GemType == GemTypeEnum.Frozen)
                        {
                            gemScript.Unfreeze();
                        }
                        else if (gemScript.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
                        {
                            // A frozen killer bomb is thawed through its own call. Neither kind of
                            // thaw adds to ringE or to the points.
                            gemScript.UnfreezeBomb();
                        }
                    }
                }
            }

            // Backward row sweep from the centre down to column 0, with chain numbering restarted.
            // It applies the same checks as the forward sweep.
            horizontalChainCount = 0;
            for (j = (int)pozition.x; j >= 0; j--)
            {

                // After the loop ringO is 0, or the column of the MagicBreaker where this sweep
                // stopped.
                ringO = j;
                if (j != (int)pozition.x && mainMatrix[j, (int)pozition.y] != null && !mainMatrix[j, (int)pozition.y].markedForDestroy)
                {
                    gemScript = mainMatrix[j, (int)pozition.y];
                    // Gems marked by the forward sweep fail this check, so a cell is never counted
                    // twice within the row.
                    if (!gemScript.alreadyChecked && !gemScript.dontDestroyThisTurn && !gemScript.typeOfGem.IsDead())
                    {

                        if (gemScript.typeOfGem.CanBeDestroyed())
                        {
                            if (!gemScript.alreadyChecked)
                            {
                                // The empty block skips a zero-counter bomb in the same way the
                                // continue does in the forward sweep, because nothing follows this
                                // if chain inside the loop body.
                                if (gemScript.typeOfGem.GemType == GemTypeEnum.Bomb && gemScript.bombCounter == 0)
                                {

                                }
                                else if (gemScript.typeOfGem.IsStone())
                                {
                                    gemScript.BreakStone();
                                }
                                else
                                {
                                    if (!gemScript.alreadyChecked)
                                    {
                                        ringE++;
                                        gemScript.alreadyChecked = true;
                                        gemScript.dontNotifyNeighbours = true;
                                        pointPerGem += gemScript.pointValue;
                                        gemScript.moving = true;
                                        gemScript.numberInChain = horizontalChainCount++;
                                        gemScript.chainSuccessful = true;
                                        movingGems.Add(gemScript);
                                        if (gemScript.typeOfGem.GemType == GemTypeEnum.MagicBreaker)
                                        {
                                            // The break leaves ringO at the breaker's column for
                                            // the row blast.
                                            break;
                                        }
                                        else if (gemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
                                        {
                                            destroyedContagious = true;
                                        }
                                    }
                                    // Same board-wide scan for the centre colour, with the same
                                    // 12-try fallback. Gems the forward sweep already marked are
                                    // skipped through alreadyChecked.
                                    if (gemScript.typeOfGem.GemType == GemTypeEnum.SpecialSuper)
                                    {
                                        gemScript.superRegularDestroy = true;
                                        GemScript gemScriptNested;
                                        int counterNested = 0;

                                        for (int z = 0; z < numberOfColumns; z++)
                                        {
                                            for (int w = 0; w < numberOfRows; w++)
                                            {
                                                if (mainMatrix[z, w] != null && !mainMatrix[z, w].markedForDestroy)
                                                {
                                                    gemScriptNested = mainMatrix[z, w];
                                                    if (gemScriptNested.typeOfGem.GemColor == thisGemType.GemColor && !gemScriptNested.alreadyChecked)
                                                    {
                                                        gemScriptNested.alreadyChecked = true;
                                                        gemScriptNested.moving = true;
                                                        gemScriptNested.numberInChain = counterNested++;
                                                        gemScriptNested.chainSuccessful = true;
                                                        movingGems.Add(gemScriptNested);
                                                        if (gemScriptNested.typeOfGem.GemType == GemTypeEnum.Contagious)
                                                        {
                                                            destroyedContagious = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        int hj = 0;
                                        GemColorEnum newCol = thisGemType.gemColor;
                                        while (counterNested == 0 && hj++ < 12)
                                        {
                                            do
                                            {
                                                newCol++;
                                                if (newCol >= (GemColorEnum)numberOfDifferentColors)
                                                {
                                                    newCol = GemColorEnum.Red;
                                                }
                                            } while (newCol == thisGemType.gemColor || newCol == GemColorEnum.Black || newCol == GemColorEnum.White || newCol == GemColorEnum.Black || newCol == GemColorEnum.White);

                                            for (int z = 0; z < numberOfColumns; z++)
                                            {
                                                for (int w = 0; w < numberOfRows; w++)
                                                {
                                                    if (mainMatrix[z, w] != null && !mainMatrix[z, w].markedForDestroy)
                                                    {
                                                        gemScriptNested = mainMatrix[z, w];
                                                        if (gemScriptNested.typeOfGem.GemColor == newCol && !gemScriptNested.alreadyChecked)
                                                        {
                                                            gemScriptNested.alreadyChecked = true;
                                                            gemScriptNested.moving = true;
                                                            gemScriptNested.numberInChain = counterNested++;
                                                            gemScriptNested.chainSuccessful = true;
                                                            movingGems.Add(gemScriptNested);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (gemScript.typeOfGem.GemType == GemTypeEnum.Frozen)
                        {
                            gemScript.Unfreeze();
                        }
                        else if (gemScript.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
                        {
                            gemScript.UnfreezeBomb();
                        }
                    }
                }
            }

            // Plays the row blast between column ringO and column ringB, the lowest and highest
            // columns the two sweeps reached. The row call passes true, and the column call passes
            // false.
            PlayRowOrColumnBlast(pozition, ringO, ringB, true, brojka);
            // Counts the centre gem into ringE, since no sweep marks it.
            ringE++;
            // The row is scored with the centre gem's own pointValue and colour, and with ringE as
            // the count so far.
            AddPoints(pozition, mainMatrix[(int)pozition.x, (int)pozition.y].pointValue, mainMatrix[(int)pozition.x, (int)pozition.y].typeOfGem.GemColor, true, true, ringE);
            // Reads the centre's type again before the column sweeps, so their colour scans match
            // the centre gem as it is at this point.
            thisGemType = mainMatrix[(int)pozition.x, (int)pozition.y].typeOfGem;

            // The per-axis values start fresh for the column. ringE is left alone, so it carries
            // the row count into the column's AddPoints.
            pointPerGem = 0;
            horizontalChainCount = 0;
            ringO = 0;
            ringB = 0;

            // Column sweep toward numberOfRows - 1, with the same checks as the row sweeps. ringB
            // ends at numberOfRows - 1, or at the row of a MagicBreaker.
            for (k = (int)pozition.y; k < numberOfRows; k++)
            {
                ringB = k;
                if (k != (int)pozition.y && mainMatrix[(int)pozition.x, k] != null && !mainMatrix[(int)pozition.x, k].markedForDestroy)
                {
                    gemScript = mainMatrix[(int)pozition.x, k];
                    // Gems already marked by the row sweeps, or by a colour scan those sweeps
                    // triggered, fail here and are left as they are.
                    if (!gemScript.alreadyChecked && !gemScript.dontDestroyThisTurn && !gemScript.typeOfGem.IsDead())
                    {

                        if (gemScript.typeOfGem.CanBeDestroyed())
                        {
                            if (!gemScript.alreadyChecked)
                            {
                                // Zero-counter bombs are skipped without being marked, as in the
                                // row sweeps.
                                if (gemScript.typeOfGem.GemType == GemTypeEnum.Bomb && gemScript.bombCounter == 0)
                                {

                                }
                                else if (gemScript.typeOfGem.IsStone())
                                {
                                    gemScript.BreakStone();
                                }
                                else
                                {
                                    // Same marking as on the row, and pointPerGem now builds the
                                    // column's total for the final AddPoints.
                                    if (!gemScript.alreadyChecked)
                                    {
                                        ringE++;
                                        gemScript.alreadyChecked = true;
                                        gemScript.dontNotifyNeighbours = true;
                                        pointPerGem += gemScript.pointValue;
                                        gemScript.moving = true;
                                        gemScript.numberInChain = horizontalChainCount++;
                                        gemScript.chainSuccessful = true;
                                        movingGems.Add(gemScript);
                                        if (gemScript.typeOfGem.GemType == GemTypeEnum.MagicBreaker)
                                        {
                                            break;
                                        }
                                        else if (gemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
                                        {
                                            destroyedContagious = true;
                                        }
                                    }
                                    // A SpecialSuper gem found on the column scans for the
                                    // centre's colour in the same way, with the same fallback.
                                    if (gemScript.typeOfGem.GemType == GemTypeEnum.SpecialSuper)
                                    {
                                        gemScript.superRegularDestroy = true;
                                        GemScript gemScriptNested;
                                        int counterNested = 0;

                                        for (int z = 0; z < numberOfColumns; z++)
                                        {
                                            for (int w = 0; w < numberOfRows; w++)
                                            {
                                                if (mainMatrix[z, w] != null && !mainMatrix[z, w].markedForDestroy)
                                                {
                                                    gemScriptNested = mainMatrix[z, w];
                                                    if (gemScriptNested.typeOfGem.GemColor == thisGemType.GemColor && !gemScriptNested.alreadyChecked)
                                                    {
                                                        gemScriptNested.alreadyChecked = true;
                                                        gemScript.dontNotifyNeighbours = true;
                                                        gemScriptNested.moving = true;
                                                        gemScriptNested.numberInChain = counterNested++;
                                                        gemScriptNested.chainSuccessful = true;
                                                        movingGems.Add(gemScriptNested);
                                                        if (gemScriptNested.typeOfGem.GemType == GemTypeEnum.Contagious)
                                                        {
                                                            destroyedContagious = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        int hj = 0;
                                        GemColorEnum newCol = thisGemType.gemColor;
                                        // The fallback only runs when the centre-colour scan above
                                        // numbered nothing.
                                        while (counterNested == 0 && hj++ < 12)
                                        {
                                            do
                                            {
                                                newCol++;
                                                if (newCol >= (GemColorEnum)numberOfDifferentColors)
                                                {
                                                    newCol = GemColorEnum.Red;
                                                }

                                            } while (newCol == thisGemType.gemColor || newCol == GemColorEnum.Black || newCol == GemColorEnum.White || newCol == GemColorEnum.Black || newCol == GemColorEnum.White);

                                            for (int z = 0; z < numberOfColumns; z++)
                                            {
                                                for (int w = 0; w < numberOfRows; w++)
                                                {
                                                    if (mainMatrix[z, w] != null && !mainMatrix[z, w].markedForDestroy)
                                                    {
                                                        gemScriptNested = mainMatrix[z, w];
                                                        if (gemScriptNested.typeOfGem.GemColor == newCol && !gemScriptNested.alreadyChecked)
                                                        {
                                                            gemScriptNested.alreadyChecked = true;
                                                            gemScriptNested.moving = true;
                                                            gemScriptNested.numberInChain = counterNested++;
                                                            gemScriptNested.chainSuccessful = true;
                                                            movingGems.Add(gemScriptNested);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (gemScript.typeOfGem.GemType == GemTypeEnum.Frozen)
                        {
                            // Frozen gems on the column are thawed, not marked, and do not end the
                            // sweep.
                            gemScript.Unfreeze();
                        }
                        else if (gemScript.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
                        {
                            gemScript.UnfreezeBomb();
                        }
                    }
                }
            }

            // Chain numbering restarts for the last direction.
            horizontalChainCount = 0;
            // Column sweep toward row 0. ringO ends at 0, or at the row of a MagicBreaker.
            for (l = (int)pozition.y; l >= 0; l--)
            {
                ringO = l;
                if (l != (int)pozition.y && mainMatrix[(int)pozition.x, l] != null && !mainMatrix[(int)pozition.x, l].markedForDestroy)
                {
                    gemScript = mainMatrix[(int)pozition.x, l];
                    // Gems marked by any earlier sweep or scan are excluded here, so the centre's
                    // column can share gems with nothing counted twice.
                    if (!gemScript.alreadyChecked && !gemScript.dontDestroyThisTurn && !gemScript.typeOfGem.IsDead())
                    {
                        if (gemScript.typeOfGem.CanBeDestroyed())
                        {
                            if (!gemScript.alreadyChecked)
                            {
                                // Zero-counter bombs stay on the board here too.
                                if (gemScript.typeOfGem.GemType == GemTypeEnum.Bomb && gemScript.bombCounter == 0)
                                {

                                }
                                else if (gemScript.typeOfGem.IsStone())
                                {
                                    gemScript.BreakStone();
                                }
                                else
                                {
                                    if (!gemScript.alreadyChecked)
                                    {
                                        ringE++;
                                        gemScript.alreadyChecked = true;
                                        gemScript.dontNotifyNeighbours = true;
                                        gemScript.alreadyChecked = true;
                                        pointPerGem += gemScript.pointValue;
                                        gemScript.moving = true;
                                        gemScript.numberInChain = horizontalChainCount++;
                                        gemScript.chainSuccessful = true;
                                        movingGems.Add(gemScript);
                                        // A MagicBreaker stops this last sweep and leaves ringO at
                                        // its row.
                                        if (gemScript.typeOfGem.GemType == GemTypeEnum.MagicBreaker)
                                        {
                                            break;
                                        }
                                        else if (gemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
                                        {
                                            destroyedContagious = true;
                                        }
                                    }
                                    // Same SpecialSuper handling: a centre-colour scan, then the
                                    // fallback over other colours.
                                    if (gemScript.typeOfGem.GemType == GemTypeEnum.SpecialSuper)
                                    {
                                        gemScript.superRegularDestroy = true;
                                        GemScript gemScriptNested;
                                        int counterNested = 0;

                                        for (int z = 0; z < numberOfColumns; z++)
                                        {
                                            for (int w = 0; w < numberOfRows; w++)
                                            {
                                                if (mainMatrix[z, w] != null && !mainMatrix[z, w].markedForDestroy)
                                                {
                                                    gemScriptNested = mainMatrix[z, w];
                                                    if (gemScriptNested.typeOfGem.GemColor == thisGemType.GemColor && !gemScriptNested.alreadyChecked)
                                                    {
                                                        gemScriptNested.alreadyChecked = true;
                                                        gemScript.dontNotifyNeighbours = true;
                                                        gemScriptNested.moving = true;
                                                        gemScriptNested.numberInChain = counterNested++;
                                                        gemScriptNested.chainSuccessful = true;
                                                        movingGems.Add(gemScriptNested);
                                                        if (gemScriptNested.typeOfGem.GemType == GemTypeEnum.Contagious)
                                                        {
                                                            destroyedContagious = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        int hj = 0;
                                        GemColorEnum newCol = thisGemType.gemColor;
                                        // Up to 12 colour tries, as in the other sweeps.
                                        while (counterNested == 0 && hj++ < 12)
                                        {
                                            do
                                            {
                                                newCol++;
                                                if (newCol >= (GemColorEnum)numberOfDifferentColors)
                                                {
                                                    newCol = GemColorEnum.Red;
                                                }

                                            } while (newCol == thisGemType.gemColor || newCol == GemColorEnum.Black || newCol == GemColorEnum.White || newCol == GemColorEnum.Black || newCol == GemColorEnum.White);

                                            for (int z = 0; z < numberOfColumns; z++)
                                            {
                                                for (int w = 0; w < numberOfRows; w++)
                                                {
                                                    if (mainMatrix[z, w] != null && !mainMatrix[z, w].markedForDestroy)
                                                    {
                                                        gemScriptNested = mainMatrix[z, w];
                                                        if (gemScriptNested.typeOfGem.GemColor == newCol && !gemScriptNested.alreadyChecked)
                                                        {
                                                            gemScriptNested.alreadyChecked = true;
                                                            gemScriptNested.moving = true;
                                                            gemScriptNested.numberInChain = counterNested++;
                                                            gemScriptNested.chainSuccessful = true;
                                                            movingGems.Add(gemScriptNested);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (gemScript.typeOfGem.GemType == GemTypeEnum.Frozen)
                        {
                            // Thawing leaves the gem in place and adds nothing to the score.
                            gemScript.Unfreeze();
                        }
                        else if (gemScript.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
                        {
                            gemScript.UnfreezeBomb();
                        }
                    }
                }
            }

            // Column blast between row ringO and row ringB, passing false where the row call
            // passed true.
            PlayRowOrColumnBlast(pozition, ringO, ringB, false, brojka);
            // Column score: the summed pointValue of the gems the column sweeps marked, with ringE
            // now covering row, centre and column. Example: two row gems plus the centre give
            // ringE 3 at the first AddPoints. Three column gems worth 10, 10 and 20 then give 40
            // points and a count of 6 here.
            AddPoints(pozition, pointPerGem, mainMatrix[(int)pozition.x, (int)pozition.y].typeOfGem.GemColor, true, true, ringE);
        }

        /// <summary>
        /// Coroutine behind BreakJelly that applies one jelly hit at pozition. A cell with no jelly
        /// is left untouched. A Jelly-type piece is destroyed. Any other type is turned into Jelly
        /// with the single sprite, so it needs a second hit to be removed. Each hit lowers
        /// totalJelly by one.
        /// </summary>
        IEnumerator BreakStuff(Vector2 pozition)
        {
            // Waits one frame before touching the jelly, so the hit lands in the frame after
            // BreakJelly was called.
            yield return null;
            if (jellyMatrix[(int)pozition.x, (int)pozition.y] != null)
                if (jellyMatrix[(int)pozition.x, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.Jelly)
                {
                    // The shared particleJelly system is moved to this cell before it plays.
                    particleJelly.transform.position = new Vector3(pozition.x,pozition.y,0f);
                    particleJelly.Play();
                    totalJelly--;

                    // The celebration animation and particles on playerCharHolder play only in
                    // this branch, when a jelly is removed outright.
                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                    // Random.Range with int arguments returns 0 to 99, so values 71 to 99 pass, a
                    // chance of about 29%. It fires at most once while oneYeahInTurn stays false.
                    if (UnityEngine.Random.Range(0, 100) > 70 && !oneYeahInTurn)
                    {
                        oneYeahInTurn = true;
                        // EnableYeah is invoked by name two seconds later; this method never
                        // clears oneYeahInTurn itself.
                        Invoke("EnableYeah", 2);
                        playerChar.Animator().SetTrigger("Yeah");
                    }
                    if (IsTimeMission())
                    {
                        // For timed missions, builds a text from the remaining jelly count, a
                        // rich-text quad tag, a newline and the remaining time as mm:ss. Example:
                        // secondsRemaining 125 gives minutes 2 and seconds 5, written 02:05.
                        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                        int minutes = secondsRemaining / 60;
                        int seconds = secondsRemaining% 60;
                        stringBuilder.Append(totalJelly.ToString()).Append("<quad material=1 size=60 x=0.7 y=0.7 width=0.33 height=0.33 />\n");
                        if(minutes<10)
                            stringBuilder.Append("0").Append(minutes);
                        else
                            stringBuilder.Append(minutes);
                        if (seconds < 10){
                            stringBuilder.Append(":").Append("0").Append(seconds);
                        }else{
                            stringBuilder.Append(":").Append(seconds);}
                    }
                    // Using <= 0 also covers a count pushed below zero. It calls CheckWin, shows
                    // the done text and fills the bar completely.
                    if (totalJelly <= 0)
                    {
                        CheckWin();

                        jellyInfo.transform.GetChild(1).GetComponent<Text>().text = LanguageManager.doneText;
                        StartCoroutine(FillBar(jellyInfo.transform.GetChild(0).GetComponent<Image>(), 1));
                    }
                    else
                    {
                        // Shows cleared over starting jelly and fills the bar to the cleared
                        // fraction. The float casts avoid integer division, which would give 0.
                        // Example: startJelly 10 and totalJelly 4 show 6/10 and fill to 0.6.
                        jellyInfo.transform.GetChild(1).GetComponent<Text>().text = (startJelly - totalJelly) + "/" + startJelly;
                        StartCoroutine(FillBar(jellyInfo.transform.GetChild(0).GetComponent<Image>(), 1 - ((float)totalJelly / (float)startJelly)));
                    }
                    levelJellyHolder.transform.GetChild(0).GetChild(0).GetChild(3).GetComponent<Animation>().Play();
                    // Scales a nested child of levelJellyHolder by the same cleared fraction, so
                    // it reaches full size when no jelly is left. These GetChild indices depend on
                    // the hierarchy's child order.
                    levelJellyHolder.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).localScale = Vector3.one * (1f - ((float)totalJelly / (float)startJelly));
                    // Destroys the jelly's GameObject and clears the cell, so a later BreakStuff
                    // here finds null and does nothing.
                    Destroy(jellyMatrix[(int)pozition.x, (int)pozition.y].gameObject);
                    jellyMatrix[(int)pozition.x, (int)pozition.y] = null;
                }
                else
                {
                    // For a non-Jelly piece the particle, counter and progress UI are updated the
                    // same way, without the character celebration.
                    particleJelly.transform.position = new Vector3(pozition.x, pozition.y, 0f);
                    particleJelly.Play();
                    totalJelly--;
                    if (IsTimeMission())
                    {
                        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                        int minutes = secondsRemaining / 60;
                        int seconds = secondsRemaining% 60;
                        stringBuilder.Append(totalJelly.ToString()).Append("<quad material=1 size=60 x=0.7 y=0.7 width=0.33 height=0.33 />\n");
                        if(minutes<10)
                            stringBuilder.Append("0").Append(minutes);
                        else
                            stringBuilder.Append(minutes);
                        if (seconds < 10){
                            stringBuilder.Append(":").Append("0").Append(seconds);
                        }else{
                            stringBuilder.Append(":").Append(seconds);}
                    }
                    if (totalJelly <= 0)
                    {
                        CheckWin();
                        jellyInfo.transform.GetChild(1).GetComponent<Text>().text = LanguageManager.doneText;
                        StartCoroutine(FillBar(jellyInfo.transform.GetChild(0).GetComponent<Image>(), 1));
                    }
                    else
                    {
                        jellyInfo.transform.GetChild(1).GetComponent<Text>().text = (startJelly - totalJelly) + "/" + startJelly;
                        StartCoroutine(FillBar(jellyInfo.transform.GetChild(0).GetComponent<Image>(), 1 - ((float)totalJelly / (float)startJelly)));
                    }
                    // Turns the piece into Jelly instead of destroying it, switching the sprite to
                    // jellySpriteSingle, so the next hit on this cell takes the branch above and
                    // removes it.
                    jellyMatrix[(int)pozition.x, (int)pozition.y].typeOfGem.GemType = GemTypeEnum.Jelly;
                    jellyMatrix[(int)pozition.x, (int)pozition.y].sprtRenderer.sprite = jellySpriteSingle;
                }
        }

        /// <summary>
        /// Public entry for hitting jelly at a cell. It starts BreakStuff by name with pozition as
        /// its single argument, so the work happens from the next frame on and the caller does not
        /// wait for it.
        /// </summary>
        public void BreakJelly(Vector2 pozition)
        {
            StartCoroutine("BreakStuff", pozition);
        }
    }
}
