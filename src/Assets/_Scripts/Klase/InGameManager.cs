/*
 * Clears a whole row or column of the board around a line-blast gem, collects what it can and
 * reports the score. DestroyHorizontal and DestroyVertical follow one pattern. Each decides
 * whether to play the blast sound, starts the camera shake, then sweeps outward from the origin
 * cell in both directions over the shared mainMatrix, marking eligible gems and appending them to
 * the shared movingGems list. A swept SpecialSuper gem widens the blast to every gem of the origin
 * gem's color, and tries other colors when none is found. After both sweeps the covered span goes
 * to PlayRowOrColumnBlast and the summed points go to AddPoints, with destroyedContagious raised
 * when a Contagious gem is taken.
 */
#region

using UnityEngine;

#endregion

namespace MyNamespace
{
    public partial class InGameManager : MonoBehaviour
    {
        /// <summary>
        /// Sweeps the row at pozition.y, first rightward and then leftward from column pozition.x.
        /// pozition is used as integer board coordinates by truncating each component, so (3.7, 2)
        /// addresses column 3, row 2. brojka is only forwarded to PlayRowOrColumnBlast. The origin
        /// cell must hold a gem, because its typeOfGem is read later without a null check. The
        /// origin gem itself is never added to movingGems here.
        /// </summary>
        public void DestroyHorizontal(Vector2 pozition, int brojka, bool noSound)
        {
            // Starts true, so the sound plays unless the origin gem shows it has already sounded.
            bool iDoThatForMe = true;
            // Only a live, unmarked origin gem whose soundPlayed is already set silences this
            // call; a null or marked origin leaves the sound allowed.
            if (
                mainMatrix[(int)pozition.x, (int)pozition.y] != null
                && !mainMatrix[(int)pozition.x, (int)pozition.y].markedForDestroy
                && mainMatrix[(int)pozition.x, (int)pozition.y].soundPlayed
            )
            {
                iDoThatForMe = false;
            }
            // noSound lets a caller suppress the sound outright, and the global
            // SoundManager.SoundOn switch is honoured as well.
            if (!noSound && SoundManager.SoundOn && iDoThatForMe)
            {
                PlayDestroyStrippedBombOrWhat("soundDestroyStriped");
            }
            // The shake starts only when the camera's Animation is idle, so several blasts in a
            // row do not restart it; Camera.main must carry an Animation component or this call
            // throws.
            if (!Camera.main.GetComponent<Animation>().isPlaying)
            {
                Camera.main.GetComponent<Animation>().Play("Kamera Bomba");
            }
            // The origin gem's type is captured before either sweep, because its color is what a
            // swept SpecialSuper gem spreads to.
            Gem gem = mainMatrix[(int)pozition.x, (int)pozition.y].typeOfGem;
            GemScript gemScriptA;
            // chainNumber numbers collected gems outward from the origin, collectedPoints sums
            // their pointValue, and lowestIndex and highestIndex end up as the columns the blast
            // reached.
            int chainNumber = 0;
            int collectedPoints = 0;
            int lowestIndex = 0;
            int highestIndex = 0;
            // Counts gems actually collected; the origin is added at the end so AddPoints receives
            // the full total.
            int numberOfBlowUpsInThisTurn = 0;
            // Rightward sweep. With pozition.x 3 and numberOfColumns 8, i runs from 3 to 7 and
            // highestIndex finishes at 7, unless a MagicBreaker at, say, column 5 ends the loop
            // there and leaves highestIndex at 5.
            for (int i = (int)pozition.x; i < numberOfColumns; i++)
            {
                // Set before any filtering, so empty or skipped cells still widen the span the
                // blast effect covers.
                highestIndex = i;
                // The origin column is skipped, as are empty cells and gems already marked for
                // destruction.
                if (
                    i != (int)pozition.x
                    && mainMatrix[i, (int)pozition.y] != null
                    && !mainMatrix[i, (int)pozition.y].markedForDestroy
                )
                {
                    gemScriptA = mainMatrix[i, (int)pozition.y];
                    // Gems already handled this turn, protected this turn, or already dead are
                    // left alone, and the sweep carries on past them.
                    if (
                        !gemScriptA.alreadyChecked
                        && !gemScriptA.dontDestroyThisTurn
                        && !gemScriptA.typeOfGem.IsDead()
                    )
                    {
                        // Destroyable gems are split three ways below; gems that cannot be
                        // destroyed fall through to the frozen branches at the end.
                        if (gemScriptA.typeOfGem.CanBeDestroyed())
                        {
                            if (!gemScriptA.alreadyChecked)
                            {
                                // A Bomb whose bombCounter is 0 is left untouched by the blast.
                                if (
                                    gemScriptA.typeOfGem.GemType == GemTypeEnum.Bomb
                                    && gemScriptA.bombCounter == 0
                                ) { }
                                else if (gemScriptA.typeOfGem.IsStone())
                                {
                                    // A stone is cracked in place rather than collected, so it
                                    // adds no points and no blow-up.
                                    gemScriptA.BreakStone();
                                }
                                else if (!gemScriptA.alreadyChecked)
                                {
                                    // Collecting a gem: alreadyChecked stops later passes in the
                                    // same turn from taking it again, and dontNotifyNeighbours,
                                    // moving and chainSuccessful flag it for whatever consumes
                                    // movingGems.
                                    numberOfBlowUpsInThisTurn++;
                                    gemScriptA.alreadyChecked = true;
                                    gemScriptA.dontNotifyNeighbours = true;
                                    gemScriptA.alreadyChecked = true;
                                    collectedPoints += gemScriptA.pointValue;
                                    gemScriptA.moving = true;
                                    // Post-increment gives the first collected gem right of the
                                    // origin 0, the next one 1, and so on.
                                    gemScriptA.numberInChain = chainNumber++;
                                    gemScriptA.chainSuccessful = true;
                                    gemScriptA.alreadyChecked = true;
                                    // movingGems is shared class state that is appended to, not
                                    // replaced, so gems from both sweeps gather in the same list.
                                    movingGems.Add(gemScriptA);
                                    // A MagicBreaker is collected and then ends this direction's
                                    // sweep, so nothing beyond it in the row is touched; the
                                    // leftward sweep still runs.
                                    if (gemScriptA.typeOfGem.GemType == GemTypeEnum.MagicBreaker)
                                        break;
                                    if (gemScriptA.typeOfGem.GemType == GemTypeEnum.Contagious)
                                    {
                                        // Class-level flag that this method only ever sets,
                                        // marking that at least one Contagious gem was taken.
                                        destroyedContagious = true;
                                    }
                                    // In this sweep a SpecialSuper reaches here only after being
                                    // collected, and it then pulls in every gem on the board that
                                    // shares the origin gem's color.
                                    if (gemScriptA.typeOfGem.GemType == GemTypeEnum.SpecialSuper)
                                    {
                                        gemScriptA.superRegularDestroy = true;
                                        GemScript gemScriptB;
                                        // Counts color matches; it numbers them in the chain and
                                        // also decides whether the fallback color search is
                                        // needed.
                                        int sameColorCount = 0;
                                        // Full-board scan, columns outer and rows inner; only
                                        // live, unmarked, unchecked gems of the origin's color are
                                        // taken, and they add nothing to collectedPoints.
                                        for (int j = 0; j < numberOfColumns; j++)
                                        {
                                            for (int k = 0; k < numberOfRows; k++)
                                            {
                                                if (
                                                    mainMatrix[j, k] != null
                                                    && !mainMatrix[j, k].markedForDestroy
                                                )
                                                {
                                                    gemScriptB = mainMatrix[j, k];
                                                    if (
                                                        gemScriptB.typeOfGem.GemColor == gem.GemColor
                                                        && !gemScriptB.alreadyChecked
                                                    )
                                                    {
                                                        gemScriptB.alreadyChecked = true;
                                                        gemScriptB.moving = true;
                                                        gemScriptB.numberInChain = sameColorCount++;
                                                        gemScriptB.chainSuccessful = true;
                                                        movingGems.Add(gemScriptB);
                                                    }
                                                }
                                            }
                                        }
                                        // If the origin color matched nothing, up to 12 other
                                        // colors are tried in turn until one yields at least one
                                        // gem.
                                        int colorAttempts = 0;
                                        GemColorEnum gemColorEnum = gem.gemColor;
                                        // colorAttempts++ < 12 is evaluated only after
                                        // sameColorCount == 0 holds, so the counter advances only
                                        // while nothing has been found; attempts 0 through 11 run,
                                        // then the loop gives up.
                                        while (sameColorCount == 0 && colorAttempts++ < 12)
                                        {
                                            // Steps to the next color value, wrapping back to Red
                                            // once the value reaches numberOfDifferentColors, and
                                            // skips the origin's own color, Black and White. With
                                            // numberOfDifferentColors 5 and the origin at value 3,
                                            // the first attempt tries 4, and a later attempt
                                            // reaches 5, which wraps to Red.
                                            do
                                            {
                                                gemColorEnum++;
                                                if ((int)gemColorEnum >= numberOfDifferentColors)
                                                {
                                                    gemColorEnum = GemColorEnum.Red;
                                                }
                                            }
                                            while (
                                                gemColorEnum == gem.gemColor
                                                || gemColorEnum == GemColorEnum.Black
                                                || gemColorEnum == GemColorEnum.White
                                                || gemColorEnum == GemColorEnum.Black
                                                || gemColorEnum == GemColorEnum.White
                                            );
                                            // Same board scan as above, now matching the
                                            // substitute color; sameColorCount continues from the
                                            // first scan, which at this point is still 0.
                                            for (int l = 0; l < numberOfColumns; l++)
                                            {
                                                for (int m = 0; m < numberOfRows; m++)
                                                {
                                                    if (
                                                        mainMatrix[l, m] != null
                                                        && !mainMatrix[l, m].markedForDestroy
                                                    )
                                                    {
                                                        gemScriptB = mainMatrix[l, m];
                                                        if (
                                                            gemScriptB.typeOfGem.GemColor
                                                                == gemColorEnum
                                                            && !gemScriptB.alreadyChecked
                                                        )
                                                        {
                                                            gemScriptB.alreadyChecked = true;
                                                            gemScriptB.moving = true;
                                                            gemScriptB.numberInChain = sameColorCount++;
                                                            gemScriptB.chainSuccessful = true;
                                                            movingGems.Add(gemScriptB);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (gemScriptA.typeOfGem.GemType == GemTypeEnum.Frozen)
                        {
                            // A frozen gem is thawed instead of collected; it stays on the board
                            // and earns no points.
                            gemScriptA.Unfreeze();
                        }
                        else if (gemScriptA.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
                        {
                            // A frozen killer bomb is likewise thawed through its own method
                            // rather than destroyed.
                            gemScriptA.UnfreezeBomb();
                        }
                    }
                }
            }
            // Restarting at 0 makes the leftward chain also count outward from the origin, so the
            // first gem on each side is numbered 0.
            chainNumber = 0;
            // Leftward sweep from the origin down to column 0; lowestIndex ends at 0 unless a
            // MagicBreaker stops the loop early, in which case it holds that gem's column.
            for (int n = (int)pozition.x; n >= 0; n--)
            {
                lowestIndex = n;
                // Same skip rules as the rightward sweep; the origin column is passed over again.
                if (
                    n != (int)pozition.x
                    && mainMatrix[n, (int)pozition.y] != null
                    && !mainMatrix[n, (int)pozition.y].markedForDestroy
                )
                {
                    gemScriptA = mainMatrix[n, (int)pozition.y];
                    if (
                        !gemScriptA.alreadyChecked
                        && !gemScriptA.dontDestroyThisTurn
                        && !gemScriptA.typeOfGem.IsDead()
                    )
                    {
                        // Same three-way split: idle bombs stay, stones crack, and every other
                        // destroyable gem is collected.
                        if (gemScriptA.typeOfGem.CanBeDestroyed())
                        {
                            if (!gemScriptA.alreadyChecked)
                            {
                                if (
                                    gemScriptA.typeOfGem.GemType == GemTypeEnum.Bomb
                                    && gemScriptA.bombCounter == 0
                                ) { }
                                else if (gemScriptA.typeOfGem.IsStone())
                                {
                                    // Stones on this side are cracked the same way and are not
                                    // counted.
                                    gemScriptA.BreakStone();
                                }
                                else if (!gemScriptA.alreadyChecked)
                                {
                                    // Collection marks match the rightward sweep, with the
                                    // post-increment numbering this side's gems 0, 1, 2 going
                                    // leftward.
                                    numberOfBlowUpsInThisTurn++;
                                    gemScriptA.alreadyChecked = true;
                                    gemScriptA.dontNotifyNeighbours = true;
                                    collectedPoints += gemScriptA.pointValue;
                                    gemScriptA.moving = true;
                                    gemScriptA.numberInChain = chainNumber++;
                                    gemScriptA.chainSuccessful = true;
                                    movingGems.Add(gemScriptA);
                                    // Ends only the leftward sweep; the rightward sweep has
                                    // already finished, so the blast span is now fixed.
                                    if (gemScriptA.typeOfGem.GemType == GemTypeEnum.MagicBreaker)
                                        break;
                                    if (gemScriptA.typeOfGem.GemType == GemTypeEnum.Contagious)
                                    {
                                        destroyedContagious = true;
                                    }
                                }
                                // Here the SpecialSuper test sits after the three-way split rather
                                // than inside the collecting branch, so it runs for any
                                // destroyable, unchecked gem that gets this far.
                                if (gemScriptA.typeOfGem.GemType == GemTypeEnum.SpecialSuper)
                                {
                                    gemScriptA.superRegularDestroy = true;
                                    GemScript gemScriptB;
                                    int sameColorCount = 0;
                                    // Board scan for the origin's color; in this version a
                                    // Contagious gem caught by the scan also raises
                                    // destroyedContagious.
                                    for (int column = 0; column < numberOfColumns; column++)
                                    {
                                        for (int row = 0; row < numberOfRows; row++)
                                        {
                                            if (
                                                mainMatrix[column, row] != null
                                                && !mainMatrix[column, row].markedForDestroy
                                            )
                                            {
                                                gemScriptB = mainMatrix[column, row];
                                                if (
                                                    gemScriptB.typeOfGem.GemColor == gem.GemColor
                                                    && !gemScriptB.alreadyChecked
                                                )
                                                {
                                                    gemScriptB.alreadyChecked = true;
                                                    gemScriptB.moving = true;
                                                    gemScriptB.numberInChain = sameColorCount++;
                                                    gemScriptB.chainSuccessful = true;
                                                    movingGems.Add(gemScriptB);
                                                    if (
                                                        gemScriptB.typeOfGem.GemType
                                                        == GemTypeEnum.Contagious
                                                    )
                                                    {
                                                        destroyedContagious = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Fallback color search as in the rightward sweep: at most 12
                                    // tries, each skipping the origin color, Black and White.
                                    int colorAttempts = 0;
                                    GemColorEnum gemColorEnum = gem.gemColor;
                                    while (sameColorCount == 0 && colorAttempts++ < 12)
                                    {
                                        do
                                        {
                                            gemColorEnum++;
                                            if ((int)gemColorEnum >= numberOfDifferentColors)
                                            {
                                                gemColorEnum = GemColorEnum.Red;
                                            }
                                        }
                                        while (
                                            gemColorEnum == gem.gemColor
                                            || gemColorEnum == GemColorEnum.Black
                                            || gemColorEnum == GemColorEnum.White
                                            || gemColorEnum == GemColorEnum.Black
                                            || gemColorEnum == GemColorEnum.White
                                        );
                                        // Gems of the substitute color are collected here without
                                        // the Contagious check made in the first scan.
                                        for (int column = 0; column < numberOfColumns; column++)
                                        {
                                            for (int row = 0; row < numberOfRows; row++)
                                            {
                                                if (
                                                    mainMatrix[column, row] != null
                                                    && !mainMatrix[column, row].markedForDestroy
                                                )
                                                {
                                                    gemScriptB = mainMatrix[column, row];
                                                    if (
                                                        gemScriptB.typeOfGem.GemColor == gemColorEnum
                                                        && !gemScriptB.alreadyChecked
                                                    )
                                                    {
                                                        gemScriptB.alreadyChecked = true;
                                                        gemScriptB.moving = true;
                                                        gemScriptB.numberInChain = sameColorCount++;
                                                        gemScriptB.chainSuccessful = true;
                                                        movingGems.Add(gemScriptB);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (gemScriptA.typeOfGem.GemType == GemTypeEnum.Frozen)
                        {
                            // Thawed rather than removed, as in the rightward sweep.
                            gemScriptA.Unfreeze();
                        }
                        else if (gemScriptA.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
                        {
                            // Frozen killer bombs on this side are thawed as well.
                            gemScriptA.UnfreezeBomb();
                        }
                    }
                }
            }
            // Hands the full span to the visual effect, with true selecting the row form. With the
            // origin at column 3 on an 8-column board and no MagicBreaker, lowestIndex is 0 and
            // highestIndex is 7.
            PlayRowOrColumnBlast(pozition, lowestIndex, highestIndex, true, brojka);
            // Points are awarded only if the origin gem is not dead; the cell is read without a
            // null check, so it must still hold a gem.
            if (!mainMatrix[(int)pozition.x, (int)pozition.y].typeOfGem.IsDead())
            {
                // Counts the origin gem itself. If four row gems were collected, AddPoints gets 5
                // blow-ups along with the summed pointValue of those four.
                numberOfBlowUpsInThisTurn++;
                // The origin's color is passed along with the total; color-matched gems pulled in
                // by a SpecialSuper add nothing to collectedPoints.
                AddPoints(
                    pozition,
                    collectedPoints,
                    mainMatrix[(int)pozition.x, (int)pozition.y].typeOfGem.GemColor,
                    true,
                    true,
                    numberOfBlowUpsInThisTurn
                );
            }
        }

        /// <summary>
        /// Column counterpart of DestroyHorizontal. The sweeps run along column pozition.x over
        /// rows, first toward higher row indices and then toward 0, and PlayRowOrColumnBlast
        /// receives false. Sound, camera, filtering and SpecialSuper handling follow the same
        /// pattern, with the differences noted below.
        /// </summary>
        public void DestroyVertical(Vector2 pozition, int brojka, bool noSound)
        {
            // Same sound gate as the row blast: an origin gem that has already sounded silences
            // this call.
            bool iDoThatForMe = true;
            if (
                mainMatrix[(int)pozition.x, (int)pozition.y] != null
                && !mainMatrix[(int)pozition.x, (int)pozition.y].markedForDestroy
                && mainMatrix[(int)pozition.x, (int)pozition.y].soundPlayed
            )
            {
                iDoThatForMe = false;
            }
            if (!noSound && SoundManager.SoundOn && iDoThatForMe)
            {
                PlayDestroyStrippedBombOrWhat("soundDestroyStriped");
            }
            // The same idle check on the camera Animation means a row and a column going off
            // together play the shake once.
            if (!Camera.main.GetComponent<Animation>().isPlaying)
            {
                Camera.main.GetComponent<Animation>().Play("Kamera Bomba");
            }
            // Origin color captured for any SpecialSuper found along the column.
            Gem gem = mainMatrix[(int)pozition.x, (int)pozition.y].typeOfGem;
            GemScript gemScriptA;
            int chainNumber = 0;
            int collectedPoints = 0;
            int lowestIndex = 0;
            int highestIndex = 0;
            int numberOfBlowUpsInThisTurn = 0;
            // Upward sweep in row index. With pozition.y 2 and numberOfRows 9, i runs from 2 to 8
            // and highestIndex ends at 8 unless a MagicBreaker stops it sooner.
            for (int i = (int)pozition.y; i < numberOfRows; i++)
            {
                highestIndex = i;
                // Skips the origin row, empty cells and gems already marked for destruction.
                if (
                    i != (int)pozition.y
                    && mainMatrix[(int)pozition.x, i] != null
                    && !mainMatrix[(int)pozition.x, i].markedForDestroy
                )
                {
                    gemScriptA = mainMatrix[(int)pozition.x, i];
                    // The same eligibility rules as the row sweeps apply here.
                    if (
                        !gemScriptA.alreadyChecked
                        && !gemScriptA.dontDestroyThisTurn
                        && !gemScriptA.typeOfGem.IsDead()
                    )
                    {
                        if (gemScriptA.typeOfGem.CanBeDestroyed())
                        {
                            if (!gemScriptA.alreadyChecked)
                            {
                                // A bomb with a bombCounter of 0 is again left as it is.
                                if (
                                    gemScriptA.typeOfGem.GemType == GemTypeEnum.Bomb
                                    && gemScriptA.bombCounter == 0
                                ) { }
                                else if (gemScriptA.typeOfGem.IsStone())
                                {
                                    // Stones along the column are cracked, not collected.
                                    gemScriptA.BreakStone();
                                }
                                else if (!gemScriptA.alreadyChecked)
                                {
                                    // Collected gem: flagged, scored, numbered from 0 outward
                                    // along the column, and queued in movingGems.
                                    gemScriptA.alreadyChecked = true;
                                    numberOfBlowUpsInThisTurn++;
                                    gemScriptA.dontNotifyNeighbours = true;
                                    collectedPoints += gemScriptA.pointValue;
                                    gemScriptA.moving = true;
                                    gemScriptA.numberInChain = chainNumber++;
                                    gemScriptA.chainSuccessful = true;
                                    movingGems.Add(gemScriptA);
                                    // Here the Contagious flag is set before the MagicBreaker
                                    // check; a gem has one GemType, so the order does not change
                                    // which flag gets set.
                                    if (gemScriptA.typeOfGem.GemType == GemTypeEnum.Contagious)
                                    {
                                        destroyedContagious = true;
                                    }
                                    // A MagicBreaker is collected and ends the upward sweep;
                                    // highestIndex keeps its row.
                                    if (gemScriptA.typeOfGem.GemType == GemTypeEnum.MagicBreaker)
                                        break;
                                }
                                // SpecialSuper check after the three-way split, as in the leftward
                                // row sweep.
                                if (gemScriptA.typeOfGem.GemType == GemTypeEnum.SpecialSuper)
                                {
                                    gemScriptA.superRegularDestroy = true;
                                    GemScript gemScriptB;
                                    int sameColorCount = 0;
                                    // Board-wide scan for the origin color; matched gems are
                                    // flagged, numbered and queued, and Contagious matches raise
                                    // destroyedContagious.
                                    for (int column = 0; column < numberOfColumns; column++)
                                    {
                                        for (int row = 0; row < numberOfRows; row++)
                                        {
                                            if (
                                                mainMatrix[column, row] != null
                                                && !mainMatrix[column, row].markedForDestroy
                                            )
                                            {
                                                gemScriptB = mainMatrix[column, row];
                                                if (
                                                    gemScriptB.typeOfGem.GemColor == gem.GemColor
                                                    && !gemScriptB.alreadyChecked
                                                )
                                                {
                                                    gemScriptB.alreadyChecked = true;
                                                    gemScriptA.dontNotifyNeighbours = true;
                                                    gemScriptB.moving = true;
                                                    gemScriptB.numberInChain = sameColorCount++;
                                                    gemScriptB.chainSuccessful = true;
                                                    movingGems.Add(gemScriptB);
                                                    if (
                                                        gemScriptB.typeOfGem.GemType
                                                        == GemTypeEnum.Contagious
                                                    )
                                                    {
                                                        destroyedContagious = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Fallback color search, up to 12 attempts, run only while the
                                    // first scan found nothing.
                                    int colorAttempts = 0;
                                    GemColorEnum gemColorEnum = gem.gemColor;
                                    while (sameColorCount == 0 && colorAttempts++ < 12)
                                    {
                                        do
                                        {
                                            gemColorEnum++;
                                            if ((int)gemColorEnum >= numberOfDifferentColors)
                                            {
                                                gemColorEnum = GemColorEnum.Red;
                                            }
                                        }
                                        while (
                                            gemColorEnum == gem.gemColor
                                            || gemColorEnum == GemColorEnum.Black
                                            || gemColorEnum == GemColorEnum.White
                                            || gemColorEnum == GemColorEnum.Black
                                            || gemColorEnum == GemColorEnum.White
                                        );
                                        // Substitute-color scan, numbering matches from where
                                        // sameColorCount stands.
                                        for (int column = 0; column < numberOfColumns; column++)
                                        {
                                            for (int row = 0; row < numberOfRows; row++)
                                            {
                                                if (
                                                    mainMatrix[column, row] != null
                                                    && !mainMatrix[column, row].markedForDestroy
                                                )
                                                {
                                                    gemScriptB = mainMatrix[column, row];
                                                    if (
                                                        gemScriptB.typeOfGem.GemColor == gemColorEnum
                                                        && !gemScriptB.alreadyChecked
                                                    )
                                                    {
                                                        gemScriptB.alreadyChecked = true;
                                                        gemScriptB.moving = true;
                                                        gemScriptB.numberInChain = sameColorCount++;
                                                        gemScriptB.chainSuccessful = true;
                                                        movingGems.Add(gemScriptB);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (gemScriptA.typeOfGem.GemType == GemTypeEnum.Frozen)
                        {
                            // Frozen gems in the column are thawed and stay in place.
                            gemScriptA.Unfreeze();
                        }
                        else if (gemScriptA.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
                        {
                            // Frozen killer bombs are thawed through their own method.
                            gemScriptA.UnfreezeBomb();
                        }
                    }
                }
            }
            // Numbering restarts so the downward side also counts 0, 1, 2 from the origin.
            chainNumber = 0;
            // Downward sweep toward row 0; lowestIndex ends at 0 unless a MagicBreaker halts it
            // first.
            for (int j = (int)pozition.y; j >= 0; j--)
            {
                lowestIndex = j;
                if (
                    j != (int)pozition.y
                    && mainMatrix[(int)pozition.x, j] != null
                    && !mainMatrix[(int)pozition.x, j].markedForDestroy
                )
                {
                    gemScriptA = mainMatrix[(int)pozition.x, j];
                    if (
                        !gemScriptA.alreadyChecked
                        && !gemScriptA.dontDestroyThisTurn
                        && !gemScriptA.typeOfGem.IsDead()
                    )
                    {
                        if (gemScriptA.typeOfGem.CanBeDestroyed())
                        {
                            if (!gemScriptA.alreadyChecked)
                            {
                                // Idle bombs remain, stones crack, and other destroyable gems are
                                // collected.
                                if (
                                    gemScriptA.typeOfGem.GemType == GemTypeEnum.Bomb
                                    && gemScriptA.bombCounter == 0
                                ) { }
                                else if (gemScriptA.typeOfGem.IsStone())
                                {
                                    gemScriptA.BreakStone();
                                }
                                else if (!gemScriptA.alreadyChecked)
                                {
                                    // Collection marks match the upward sweep.
                                    numberOfBlowUpsInThisTurn++;
                                    gemScriptA.alreadyChecked = true;
                                    gemScriptA.dontNotifyNeighbours = true;
                                    gemScriptA.alreadyChecked = true;
                                    collectedPoints += gemScriptA.pointValue;
                                    gemScriptA.moving = true;
                                    gemScriptA.numberInChain = chainNumber++;
                                    gemScriptA.chainSuccessful = true;
                                    movingGems.Add(gemScriptA);
                                    // A MagicBreaker ends the downward sweep and fixes lowestIndex
                                    // at its row.
                                    if (gemScriptA.typeOfGem.GemType == GemTypeEnum.MagicBreaker)
                                        break;
                                    if (gemScriptA.typeOfGem.GemType == GemTypeEnum.Contagious)
                                    {
                                        destroyedContagious = true;
                                    }
                                }
                                // SpecialSuper check after the three-way split, spreading the
                                // blast to the origin gem's color.
                                if (gemScriptA.typeOfGem.GemType == GemTypeEnum.SpecialSuper)
                                {
                                    gemScriptA.superRegularDestroy = true;
                                    GemScript gemScriptB;
                                    int sameColorCount = 0;
                                    for (int column = 0; column < numberOfColumns; column++)
                                    {
                                        for (int row = 0; row < numberOfRows; row++)
                                        {
                                            if (
                                                mainMatrix[column, row] != null
                                                && !mainMatrix[column, row].markedForDestroy
                                            )
                                            {
                                                gemScriptB = mainMatrix[column, row];
                                                if (
                                                    gemScriptB.typeOfGem.GemColor == gem.GemColor
                                                    && !gemScriptB.alreadyChecked
                                                )
                                                {
                                                    gemScriptB.alreadyChecked = true;
                                                    gemScriptA.dontNotifyNeighbours = true;
                                                    gemScriptB.moving = true;
                                                    gemScriptB.numberInChain = sameColorCount++;
                                                    gemScriptB.chainSuccessful = true;
                                                    movingGems.Add(gemScriptB);
                                                    if (
                                                        gemScriptB.typeOfGem.GemType
                                                        == GemTypeEnum.Contagious
                                                    )
                                                    {
                                                        destroyedContagious = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Fallback color search with the same 12-try limit and skip
                                    // rules.
                                    int colorAttempts = 0;
                                    GemColorEnum gemColorEnum = gem.gemColor;
                                    while (sameColorCount == 0 && colorAttempts++ < 12)
                                    {
                                        do
                                        {
                                            gemColorEnum++;
                                            if ((int)gemColorEnum >= numberOfDifferentColors)
                                            {
                                                gemColorEnum = GemColorEnum.Red;
                                            }
                                        }
                                        while (
                                            gemColorEnum == gem.gemColor
                                            || gemColorEnum == GemColorEnum.Black
                                            || gemColorEnum == GemColorEnum.White
                                            || gemColorEnum == GemColorEnum.Black
                                            || gemColorEnum == GemColorEnum.White
                                        );
                                        // Gems of the substitute color are queued without a
                                        // Contagious check.
                                        for (int column = 0; column < numberOfColumns; column++)
                                        {
                                            for (int row = 0; row < numberOfRows; row++)
                                            {
                                                if (
                                                    mainMatrix[column, row] != null
                                                    && !mainMatrix[column, row].markedForDestroy
                                                )
                                                {
                                                    gemScriptB = mainMatrix[column, row];
                                                    if (
                                                        gemScriptB.typeOfGem.GemColor == gemColorEnum
                                                        && !gemScriptB.alreadyChecked
                                                    )
                                                    {
                                                        gemScriptB.alreadyChecked = true;
                                                        gemScriptB.moving = true;
                                                        gemScriptB.numberInChain = sameColorCount++;
                                                        gemScriptB.chainSuccessful = true;
                                                        movingGems.Add(gemScriptB);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (gemScriptA.typeOfGem.GemType == GemTypeEnum.Frozen)
                        {
                            // Thawed rather than removed.
                            gemScriptA.Unfreeze();
                        }
                        else if (gemScriptA.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
                        {
                            // Frozen killer bombs below the origin are thawed too.
                            gemScriptA.UnfreezeBomb();
                        }
                    }
                }
            }
            // false selects the column form of the blast; lowestIndex and highestIndex are row
            // indices here.
            PlayRowOrColumnBlast(pozition, lowestIndex, highestIndex, false, brojka);
            // Counts the origin gem. Here the award is unconditional, so a column blast always
            // reaches AddPoints.
            numberOfBlowUpsInThisTurn++;
            // Three gems with a pointValue of 10, collected above and below, give collectedPoints
            // 30 and 4 blow-ups including the origin.
            AddPoints(
                pozition,
                collectedPoints,
                mainMatrix[(int)pozition.x, (int)pozition.y].typeOfGem.GemColor,
                true,
                true,
                numberOfBlowUpsInThisTurn
            );
        }
    }
}
