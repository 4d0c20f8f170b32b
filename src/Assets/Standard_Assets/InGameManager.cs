/*
 * Turns a swap of two neighbouring board cells into cleared gems, score and new special gems,
 * working on the GemScript components held in mainMatrix and the shared movingGems list. The Gem
 * types of the two cells pick one branch: two specials, one special with any partner, two striped
 * gems, a striped gem with a bomb, two bombs, or otherwise ordinary runs of three or more through
 * each swapped cell. Every branch claims gems the same way: it sets moving, chainSuccessful and
 * alreadyChecked, gives a numberInChain, appends to movingGems and reports score through
 * AddPoints. alreadyChecked keeps a gem from being claimed twice across passes, while the locals
 * makeSpecial and toGoDown carry a pending upgrade from one cell, or one list, to the next.
 * activateChain is cleared first and checkHoles set last on every call, even when the cells are
 * not adjacent.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using Parse;

namespace MyNamespace
{
  public partial class InGameManager : MonoBehaviour
    {
        /// <summary>
        /// Receives the two cells of a swap as Vector2 values, x being the column and y the row.
        /// Each mainMatrix lookup truncates them with (int) casts, so they should hold whole
        /// numbers inside the grid. Nothing is returned: the results are the flags written onto
        /// GemScript objects, entries added to or removed from movingGems, the AddPoints calls, and
        /// the shared fields activateChain, destroyAgain, destroyedBoja and checkHoles.
        /// </summary>
        private void ActivateChain(Vector2 selekcija, Vector2 selekcija2)
        {
            // Lowered before the adjacency test, so a rejected pair of cells still leaves
            // activateChain false when the method returns.
            activateChain = false;
            // Vector2.Distance is compared with exactly 1.0, which only orthogonal neighbours with
            // whole-number coordinates reach. (3,4) and (3,5) give 1. A diagonal pair such as
            // (3,4) and (4,5) gives about 1.414, and the same cell twice gives 0. Any such call
            // skips every branch and only sets checkHoles.
            if (Vector2.Distance(selekcija, selekcija2) == 1.0)
            {
                // firstGem and secondGem are the Gem descriptors of the two cells, read once
                // before any branch changes the board. An empty cell is given a black
                // DeadMoveThrough Gem so that the IsSpecial and GemType tests below always have a
                // value to inspect.
                Gem firstGem;
                if (mainMatrix[(int)selekcija.x, (int)selekcija.y] != null)
                    firstGem = mainMatrix[(int)selekcija.x, (int)selekcija.y].typeOfGem;
                else
                    firstGem = new Gem(GemColorEnum.Black, GemTypeEnum.DeadMoveThrough);
                Gem secondGem;
                if (mainMatrix[(int)selekcija2.x, (int)selekcija2.y] != null)
                    secondGem = mainMatrix[(int)selekcija2.x, (int)selekcija2.y].typeOfGem;
                else
                    secondGem = new Gem(GemColorEnum.Black, GemTypeEnum.DeadMoveThrough);
                // Counts the gems claimed by this call and is passed as the last AddPoints
                // argument. In the ordinary-run branch it is never reset between passes, so each
                // later AddPoints receives a running total. For example, two separate three-gem
                // runs report 3 and then 6.
                int gemCount = 0;
                // Two special gems together claim every eligible gem on the board, whatever its
                // colour, and score it all in one AddPoints call.
                if (firstGem.IsSpecial() && secondGem.IsSpecial())
                {
                    // Sounds are played straight from the AudioSource's own clip, and only while
                    // SoundManager.SoundOn is set.
                    if (SoundManager.SoundOn)
                        soundSuperAndSuper.PlayOneShot(soundSuperAndSuper.clip);
                    // Both swapped cells are flagged superRegularDestroy, which reads mainMatrix
                    // at both positions, so both cells must hold a gem here. Neither is
                    // alreadyChecked yet, so the board scan below can also claim them.
                    mainMatrix[(int)selekcija.x, (int)selekcija.y].superRegularDestroy = true;
                    mainMatrix[(int)selekcija2.x, (int)selekcija2.y].superRegularDestroy = true;
                    // chainIndex numbers the claimed gems 0, 1, 2 and so on, in column-major scan
                    // order. Every row of column 0 is numbered first, then column 1, and so on
                    // across the board.
                    int chainIndex = 0;
                    int points = 0;
                    for (int column = 0; column < numberOfColumns; ++column)
                    {
                        for (int row = 0; row < numberOfRows; ++row)
                        {
                            // Empty cells, gems already marked for destruction, DropDown gems and
                            // dead gems are passed over and stay on the board untouched by this
                            // clear.
                            if (mainMatrix[column, row] != null && !mainMatrix[column, row].markedForDestroy && (mainMatrix[column, row].typeOfGem.GemType != GemTypeEnum.DropDown && !mainMatrix[column, row].typeOfGem.IsDead()))
                            {
                                GemScript component = mainMatrix[column, row];
                                // Skips gems that an earlier step of this same call has already
                                // claimed.
                                if (!component.alreadyChecked)
                                {
                                    // Stones, Frozen gems and FrozenKillerBomb gems get
                                    // BreakStone, Unfreeze or UnfreezeBomb instead of joining the
                                    // chain. They add nothing to points or gemCount and can still
                                    // be claimed by a later call.
                                    if (component.typeOfGem.IsStone())
                                        component.BreakStone();
                                    else if (component.typeOfGem.GemType == GemTypeEnum.Frozen)
                                        component.Unfreeze();
                                    else if (component.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
                                        component.UnfreezeBomb();
                                    else if (!component.alreadyChecked)
                                    {
                                        // Every other gem joins the clear. Its pointValue goes
                                        // into the total, it is flagged colorBombKill, it takes
                                        // the next chain position, and it is appended to
                                        // movingGems.
                                        component.alreadyChecked = true;
                                        points += component.pointValue;
                                        component.colorBombKill = true;
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        ++gemCount;
                                        movingGems.Add(component);
                                    }
                                }
                            }
                        }
                    }
                    // The whole clear is scored once, anchored at the first swapped cell with
                    // White and both boolean arguments false. For example, 40 claimed gems worth
                    // 10 each give AddPoints(selekcija, 400, White, false, false, 40).
                    AddPoints(selekcija, points, GemColorEnum.White, false, false, gemCount);
                }
                else if (firstGem.IsSpecial())
                {
                    // Only the first gem is special. It claims every gem sharing the second gem's
                    // colour, and a striped partner turns each of them striped first.
                    int points = 0;
                    // The coroutine is started by its method name, so renaming
                    // PlayBombCameraAnimation without updating these strings stops the animation
                    // silently.
                    StartCoroutine("PlayBombCameraAnimation");
                    mainMatrix[(int)selekcija.x, (int)selekcija.y].superRegularDestroy = true;
                    // A striped partner plays the striped-and-super sound, and both swapped gems
                    // are flagged soundPlayed.
                    if (secondGem.gemType == GemTypeEnum.SpecialHorizontal || secondGem.gemType == GemTypeEnum.SpecialVertical)
                    {
                        if (SoundManager.SoundOn)
                            soundStripedAndSuper.PlayOneShot(soundStripedAndSuper.clip);
                        mainMatrix[(int)selekcija.x, (int)selekcija.y].soundPlayed = true;
                        mainMatrix[(int)selekcija2.x, (int)selekcija2.y].soundPlayed = true;
                    }
                    // A bomb partner plays the bomb-and-super sound. The else just below belongs
                    // to this bomb test alone, so a striped partner plays both the striped sound
                    // and the destroy-super sound, and any other partner plays only destroy-super.
                    if (secondGem.gemType == GemTypeEnum.Bomb)
                    {
                        if (SoundManager.SoundOn)
                            soundBombAndSuper.PlayOneShot(soundBombAndSuper.clip);
                        mainMatrix[(int)selekcija.x, (int)selekcija.y].soundPlayed = true;
                        mainMatrix[(int)selekcija2.x, (int)selekcija2.y].soundPlayed = true;
                        // destroyAgain is raised and destroyedBoja keeps the bomb's colour, so
                        // code that reads these fields after this call can act on that colour.
                        destroyAgain = true;
                        destroyedBoja = secondGem.GemColor;
                        // Unity's Destroy takes effect only after the current frame's update, so
                        // the GemScript reference stays usable on the next line. The
                        // markedForDestroy flag set there makes the colour scan below skip the
                        // bomb's cell.
                        Destroy(mainMatrix[(int)selekcija2.x, (int)selekcija2.y].gameObject);
                        mainMatrix[(int)selekcija2.x, (int)selekcija2.y].markedForDestroy = true;
                    }
                    else if (SoundManager.SoundOn)
                        soundDestroySuper.PlayOneShot(soundDestroySuper.clip);
                    // The special gem itself takes chain position 0 and is flagged alreadyChecked
                    // before the scan, so the scan cannot claim it a second time.
                    int chainIndex = 0;
                    movingGems.Add(mainMatrix[(int)selekcija.x, (int)selekcija.y]);
                    mainMatrix[(int)selekcija.x, (int)selekcija.y].moving = true;
                    mainMatrix[(int)selekcija.x, (int)selekcija.y].numberInChain = chainIndex++;
                    mainMatrix[(int)selekcija.x, (int)selekcija.y].chainSuccessful = true;
                    mainMatrix[(int)selekcija.x, (int)selekcija.y].alreadyChecked = true;
                    // Walks the whole board column by column, looking for gems of the partner's
                    // colour that nothing has claimed yet.
                    for (int column = 0; column < numberOfColumns; ++column)
                    {
                        for (int row = 0; row < numberOfRows; ++row)
                        {
                            if (mainMatrix[column, row] != null && !mainMatrix[column, row].markedForDestroy)
                            {
                                GemScript component = mainMatrix[column, row].GetComponent<GemScript>();
                                // Jumper gems are left alone even when their colour matches. The
                                // striped partner has its own colour and is not yet checked, so it
                                // is claimed and converted here too. A bomb partner was marked
                                // above and is skipped.
                                if (component.typeOfGem.GemType != GemTypeEnum.Jumper && component.typeOfGem.GemColor == secondGem.GemColor && !component.alreadyChecked)
                                {
                                    component.alreadyChecked = true;
                                    // With a striped partner, each matched gem is made striped
                                    // before it joins the chain and is flagged soundPlayed.
                                    if (secondGem.gemType == GemTypeEnum.SpecialHorizontal || secondGem.gemType == GemTypeEnum.SpecialVertical)
                                    {
                                        // Random.Range with int bounds returns 0 to 99. Values 51
                                        // to 99 (49 of 100) choose vertical, and 0 to 50 (51 of
                                        // 100) choose horizontal.
                                        if (UnityEngine.Random.Range(0, 100) > 50)
                                            component.switchToSpecialVertical(1);
                                        else
                                            component.switchToSpecialHorizontal(1);
                                        component.soundPlayed = true;
                                    }
                                    // Matched gems take chain positions 1, 2, 3 and so on after
                                    // the special gem, add their pointValue, and are flagged
                                    // colorBombKill.
                                    points = points + component.pointValue;
                                    component.moving = true;
                                    component.colorBombKill = true;
                                    component.numberInChain = chainIndex++;
                                    component.chainSuccessful = true;
                                    ++gemCount;
                                    movingGems.Add(component);
                                }
                            }
                        }
                    }
                    // Scored at the first swapped cell, the special one here, with White and both
                    // boolean arguments false, like the two-special case.
                    AddPoints(selekcija, points, GemColorEnum.White, false, false, gemCount);
                }
                else if (secondGem.IsSpecial())
                {
                    // Mirror of the branch above with the roles swapped. The second gem is the
                    // special one, and the first gem supplies the colour and any striped or bomb
                    // effect.
                    int points = 0;
                    StartCoroutine("PlayBombCameraAnimation");
                    // Only the second cell is flagged superRegularDestroy in this branch.
                    mainMatrix[(int)selekcija2.x, (int)selekcija2.y].superRegularDestroy = true;
                    if (firstGem.gemType == GemTypeEnum.SpecialHorizontal || firstGem.gemType == GemTypeEnum.SpecialVertical)
                    {
                        if (SoundManager.SoundOn)
                            soundStripedAndSuper.PlayOneShot(soundStripedAndSuper.clip);
                        mainMatrix[(int)selekcija.x, (int)selekcija.y].soundPlayed = true;
                        mainMatrix[(int)selekcija2.x, (int)selekcija2.y].soundPlayed = true;
                    }
                    // A bomb in the first cell is destroyed and marked here, and its colour is
                    // stored in destroyedBoja. Because it is marked, the colour scan below passes
                    // over it.
                    if (firstGem.gemType == GemTypeEnum.Bomb)
                    {
                        if (SoundManager.SoundOn)
                            soundBombAndSuper.PlayOneShot(soundBombAndSuper.clip);
                        mainMatrix[(int)selekcija.x, (int)selekcija.y].soundPlayed = true;
                        mainMatrix[(int)selekcija2.x, (int)selekcija2.y].soundPlayed = true;
                        destroyAgain = true;
                        destroyedBoja = firstGem.GemColor;
                        Destroy(mainMatrix[(int)selekcija.x, (int)selekcija.y].gameObject);
                        mainMatrix[(int)selekcija.x, (int)selekcija.y].markedForDestroy = true;
                    }
                    else if (SoundManager.SoundOn)
                        soundDestroySuper.PlayOneShot(soundDestroySuper.clip);
                    // Unlike the first-special branch, the special's numberInChain is set from
                    // chainIndex without incrementing it. The special gem and the first matched
                    // gem therefore both get chain position 0.
                    movingGems.Add(mainMatrix[(int)selekcija2.x, (int)selekcija2.y]);
                    int chainIndex = 0;
                    mainMatrix[(int)selekcija2.x, (int)selekcija2.y].moving = true;
                    mainMatrix[(int)selekcija2.x, (int)selekcija2.y].numberInChain = chainIndex;
                    mainMatrix[(int)selekcija2.x, (int)selekcija2.y].chainSuccessful = true;
                    mainMatrix[(int)selekcija2.x, (int)selekcija2.y].alreadyChecked = true;
                    // Same board scan, now for gems of the first gem's colour. A striped first gem
                    // matches its own colour, so it is claimed and converted as well, unless it is
                    // a Jumper.
                    for (int column = 0; column < numberOfColumns; ++column)
                    {
                        for (int row = 0; row < numberOfRows; ++row)
                        {
                            if (mainMatrix[column, row] != null && !mainMatrix[column, row].markedForDestroy)
                            {
                                GemScript component = mainMatrix[column, row];
                                if (component.typeOfGem.GemType != GemTypeEnum.Jumper && component.typeOfGem.GemColor == firstGem.GemColor && !component.alreadyChecked)
                                {
                                    if (firstGem.gemType == GemTypeEnum.SpecialHorizontal || firstGem.gemType == GemTypeEnum.SpecialVertical)
                                    {
                                        // Same random choice as in the mirrored branch: 49 values
                                        // in 100 make the gem vertical and 51 make it horizontal.
                                        if (UnityEngine.Random.Range(0, 100) > 50)
                                            component.switchToSpecialVertical(1);
                                        else
                                            component.switchToSpecialHorizontal(1);
                                        component.soundPlayed = true;
                                    }
                                    points = points + component.pointValue;
                                    component.moving = true;
                                    component.colorBombKill = true;
                                    component.numberInChain = chainIndex++;
                                    component.chainSuccessful = true;
                                    // Here alreadyChecked is set after the conversion instead of
                                    // first. Nothing in between reads it, so the effect is the
                                    // same.
                                    component.alreadyChecked = true;
                                    movingGems.Add(component);
                                    ++gemCount;
                                }
                            }
                        }
                    }
                    // The score is anchored at selekcija, the first cell, even though the special
                    // gem sits at selekcija2.
                    AddPoints(selekcija, points, GemColorEnum.White, false, false, gemCount);
                }
                else if ((firstGem.GemType == GemTypeEnum.SpecialHorizontal || firstGem.GemType == GemTypeEnum.SpecialVertical) && (secondGem.GemType == GemTypeEnum.SpecialHorizontal || secondGem.GemType == GemTypeEnum.SpecialVertical))
                {
                    // Two striped gems. The sound is played through PlayDestroyStrippedBombOrWhat
                    // by its name string, and both gems are flagged soundPlayed.
                    PlayDestroyStrippedBombOrWhat("soundStripedAndStriped");
                    mainMatrix[(int)selekcija.x, (int)selekcija.y].soundPlayed = true;
                    mainMatrix[(int)selekcija2.x, (int)selekcija2.y].soundPlayed = true;
                    // On levels of type CollectTurns or CollectTime, both striped gems go to
                    // CollectStuff2 while their GemScript data is still in place, before the
                    // Destroy calls.
                    if (LevelTypeContains(GameTypes.CollectTurns) || LevelTypeContains(GameTypes.CollectTime))
                    {
                        GemScript firstGemScript = mainMatrix[(int)selekcija.x, (int)selekcija.y];
                        GemScript secondGemScript = mainMatrix[(int)selekcija2.x, (int)selekcija2.y];
                        CollectStuff2(firstGemScript);
                        CollectStuff2(secondGemScript);
                    }
                    // Both GameObjects are destroyed and both cells marked before the line clear
                    // runs, so DestroyHorizontalAndVertical finds the two cells already flagged.
                    Destroy(mainMatrix[(int)selekcija.x, (int)selekcija.y].gameObject);
                    Destroy(mainMatrix[(int)selekcija2.x, (int)selekcija2.y].gameObject);
                    mainMatrix[(int)selekcija.x, (int)selekcija.y].markedForDestroy = true;
                    mainMatrix[(int)selekcija2.x, (int)selekcija2.y].markedForDestroy = true;
                    // The combined row-and-column clear is centred on selekcija2 only, the second
                    // swapped cell.
                    DestroyHorizontalAndVertical(selekcija2, 1);
                }
                else if ((firstGem.GemType == GemTypeEnum.SpecialHorizontal || firstGem.GemType == GemTypeEnum.SpecialVertical) && secondGem.GemType == GemTypeEnum.Bomb)
                {
                    // Striped first, bomb second. The bomb is collected and destroyed, then three
                    // columns and three rows centred on the bomb are cleared.
                    StartCoroutine("PlayBombCameraAnimation");
                    PlayDestroyStrippedBombOrWhat("soundStripedAndBomb");
                    mainMatrix[(int)selekcija.x, (int)selekcija.y].soundPlayed = true;
                    mainMatrix[(int)selekcija2.x, (int)selekcija2.y].soundPlayed = true;
                    // Unlike the striped pair, the bomb goes to CollectStuff2 on every level type,
                    // not only on collection levels.
                    CollectStuff2(mainMatrix[(int)selekcija2.x, (int)selekcija2.y]);
                    Destroy(mainMatrix[(int)selekcija2.x, (int)selekcija2.y].gameObject);
                    mainMatrix[(int)selekcija2.x, (int)selekcija2.y].markedForDestroy = true;
                    // The centre column always runs. The two neighbouring columns are checked
                    // against 0 and numberOfColumns, so for a bomb at (0,4) on a 9-column board,
                    // columns 0 and 1 are cleared and column -1 is skipped. Each call passes 1, 2
                    // or 3 as its second argument.
                    DestroyVertical(selekcija2, 1, true);
                    if ((double)selekcija2.x - 1.0 >= 0.0)
                        DestroyVertical(new Vector2(selekcija2.x - 1f, selekcija2.y), 2, true);
                    if ((double)selekcija2.x + 1.0 < numberOfColumns)
                        DestroyVertical(new Vector2(selekcija2.x + 1f, selekcija2.y), 3, true);
                    // Rows follow the same pattern, bounded by numberOfRows. For the same bomb at
                    // (0,4), rows 3, 4 and 5 are cleared. The striped gem is adjacent to the bomb,
                    // so it lies on one of the cleared columns or rows.
                    DestroyHorizontal(selekcija2, 1, true);
                    if ((double)selekcija2.y - 1.0 >= 0.0)
                        DestroyHorizontal(new Vector2(selekcija2.x, selekcija2.y - 1f), 2, true);
                    if ((double)selekcija2.y + 1.0 < numberOfRows)
                        DestroyHorizontal(new Vector2(selekcija2.x, selekcija2.y + 1f), 3, true);
                }
                else if ((secondGem.GemType == GemTypeEnum.SpecialHorizontal || secondGem.GemType == GemTypeEnum.SpecialVertical) && firstGem.GemType == GemTypeEnum.Bomb)
                {
                    // Mirror of the previous branch with the bomb in the first cell. Collection,
                    // destruction and all six line clears are centred on selekcija.
                    StartCoroutine("PlayBombCameraAnimation");
                    PlayDestroyStrippedBombOrWhat("soundStripedAndBomb");
                    mainMatrix[(int)selekcija.x, (int)selekcija.y].soundPlayed = true;
                    mainMatrix[(int)selekcija2.x, (int)selekcija2.y].soundPlayed = true;
                    // CollectStuff2 runs on the bomb, which in this mirror is the first cell.
                    CollectStuff2(mainMatrix[(int)selekcija.x, (int)selekcija.y]);
                    Destroy(mainMatrix[(int)selekcija.x, (int)selekcija.y].gameObject);
                    mainMatrix[(int)selekcija.x, (int)selekcija.y].markedForDestroy = true;
                    DestroyVertical(selekcija, 1, true);
                    if ((double)selekcija.x - 1.0 >= 0.0)
                        DestroyVertical(new Vector2(selekcija.x - 1f, selekcija.y), 2, true);
                    if ((double)selekcija.x + 1.0 < numberOfColumns)
                        DestroyVertical(new Vector2(selekcija.x + 1f, selekcija.y), 3, true);
                    DestroyHorizontal(selekcija, 1, true);
                    if ((double)selekcija.y - 1.0 >= 0.0)
                        DestroyHorizontal(new Vector2(selekcija.x, selekcija.y - 1f), 2, true);
                    if ((double)selekcija.y + 1.0 < numberOfRows)
                        DestroyHorizontal(new Vector2(selekcija.x, selekcija.y + 1f), 3, true);
                }
                else if (secondGem.GemType == GemTypeEnum.Bomb && firstGem.GemType == GemTypeEnum.Bomb)
                {
                    // Two bombs. A 5 by 5 square centred on the first swapped cell is cleared, and
                    // stones and frozen gems inside it are only hit.
                    int points = 0;
                    StartCoroutine("PlayBombCameraAnimation");
                    if (SoundManager.SoundOn)
                        soundBombAndBomb.PlayOneShot(soundBombAndBomb.clip);
                    mainMatrix[(int)selekcija.x, (int)selekcija.y].soundPlayed = true;
                    mainMatrix[(int)selekcija2.x, (int)selekcija2.y].soundPlayed = true;
                    // column runs from x-2 to x+2 and row from y-2 to y+2. Out-of-board cells are
                    // dropped by the test below, so a swap at (1,1) reaches columns and rows 0 to
                    // 3: 16 cells instead of 25.
                    for (int column = (int)selekcija.x - 2; column < (int)selekcija.x + 3; ++column)
                    {
                        for (int row = (int)selekcija.y - 2; row < (int)selekcija.y + 3; ++row)
                        {
                            // Besides the bounds, this skips empty cells, marked gems, DropDown
                            // gems, dead gems and gems already claimed, the same set the
                            // two-special clear skips.
                            if (column >= 0 && column < numberOfColumns && (row >= 0 && row < numberOfRows) && (mainMatrix[column, row] != null && !mainMatrix[column, row].markedForDestroy && (mainMatrix[column, row].typeOfGem.GemType != GemTypeEnum.DropDown && !mainMatrix[column, row].typeOfGem.IsDead()) && !mainMatrix[column, row].alreadyChecked))
                            {
                                GemScript component = mainMatrix[column, row];
                                // Stones and frozen gems in the square get BreakStone, Unfreeze or
                                // UnfreezeBomb and stay out of the chain, the points and the
                                // count.
                                if (component.typeOfGem.IsStone())
                                    component.BreakStone();
                                else if (component.typeOfGem.GemType == GemTypeEnum.Frozen)
                                    component.Unfreeze();
                                else if (component.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
                                    component.UnfreezeBomb();
                                else
                                {
                                    // The two swapped bombs are flagged dontDestroyThisTurn, yet
                                    // they still join the chain and add their pointValue to
                                    // points.
                                    if (column == (int)selekcija.x && row == (int)selekcija.y || column == (int)selekcija2.x && row == (int)selekcija2.y)
                                        component.dontDestroyThisTurn = true;
                                    points = points + component.pointValue;
                                    component.colorBombKill = true;
                                    component.moving = true;
                                    component.chainSuccessful = true;
                                    // Every gem in the blast shares chain position 1 instead of a
                                    // rising index.
                                    component.numberInChain = 1;
                                    component.alreadyChecked = true;
                                    movingGems.Add(component);
                                    ++gemCount;
                                }
                            }
                        }
                    }
                    // The count passed on is the claimed gems plus two, and both swapped bombs'
                    // pointValue is added to the loop's sum. For example, 12 claimed gems
                    // totalling 240, with bombs worth 50 each, give 340 points and a count of 14.
                    int countWithFirst = gemCount + 1;
                    int totalCount = countWithFirst + 1;
                    int totalPoints = points + mainMatrix[(int)selekcija.x, (int)selekcija.y].pointValue + mainMatrix[(int)selekcija2.x, (int)selekcija2.y].pointValue;
                    // Scored at the first cell with the first bomb's colour and both boolean
                    // arguments true.
                    AddPoints(selekcija, totalPoints, mainMatrix[(int)selekcija.x, (int)selekcija.y].typeOfGem.GemColor, true, true, totalCount);
                }
                else
                {
                    // Ordinary swap. makeSpecial and toGoDown live across every pass below, so an
                    // upgrade that a special cell could not take is tried on the next cell
                    // handled, which may sit in a later list. Anything still pending when the
                    // method ends is lost with the locals.
                    bool makeSpecial = false;
                    bool toGoDown = false;
                    int chainIndex = 0;
                    // Each of the four lists starts with its swapped cell and is extended by
                    // FindChainRecursive in both directions. Row lists step x by +1 and -1 with
                    // the flag true; column lists step y with the flag false.
                    List<Vector2> firstRow = new List<Vector2>();
                    firstRow.Add(new Vector2(selekcija.x, selekcija.y));
                    // The calls start from the neighbour cell, because the swapped cell is already
                    // in the list. The fixed 0 arguments and the Gem to compare are passed
                    // unchanged for both directions.
                    FindChainRecursive((int)selekcija.x + 1, (int)selekcija.y, 0, 1, true, firstGem, 0, firstRow);
                    FindChainRecursive((int)selekcija.x - 1, (int)selekcija.y, 0, -1, true, firstGem, 0, firstRow);
                    List<Vector2> firstColumn = new List<Vector2>();
                    firstColumn.Add(new Vector2(selekcija.x, selekcija.y));
                    FindChainRecursive((int)selekcija.x, (int)selekcija.y + 1, 0, 1, false, firstGem, 0, firstColumn);
                    FindChainRecursive((int)selekcija.x, (int)selekcija.y - 1, 0, -1, false, firstGem, 0, firstColumn);
                    // The second cell gets the same pair of lists, compared against secondGem.
                    List<Vector2> secondRow = new List<Vector2>();
                    secondRow.Add(new Vector2(selekcija2.x, selekcija2.y));
                    FindChainRecursive((int)selekcija2.x + 1, (int)selekcija2.y, 0, 1, true, secondGem, 0, secondRow);
                    FindChainRecursive((int)selekcija2.x - 1, (int)selekcija2.y, 0, -1, true, secondGem, 0, secondRow);
                    List<Vector2> secondColumn = new List<Vector2>();
                    secondColumn.Add(new Vector2(selekcija2.x, selekcija2.y));
                    FindChainRecursive((int)selekcija2.x, (int)selekcija2.y + 1, 0, 1, false, secondGem, 0, secondColumn);
                    FindChainRecursive((int)selekcija2.x, (int)selekcija2.y - 1, 0, -1, false, secondGem, 0, secondColumn);
                    // Lists of three or more are put in ascending order along their axis. The
                    // inner loop tests x and then y, and either test may move minIndex. In a row
                    // list every y is equal, so only the x test fires, and (4,5),(2,5),(3,5)
                    // becomes (2,5),(3,5),(4,5). Column lists share one x and end up ordered by y.
                    if (firstRow.Count >= 3)
                    {
                        int minIndex = 0;
                        for (int i = 0; i < firstRow.Count - 1; ++i)
                        {
                            minIndex = i;
                            for (int j = i + 1; j < firstRow.Count; ++j)
                            {
                                if ((double)firstRow[j].x < (double)firstRow[minIndex].x)
                                    minIndex = j;
                                if ((double)firstRow[j].y < (double)firstRow[minIndex].y)
                                    minIndex = j;
                            }
                            Vector2 temp = firstRow[i];
                            firstRow[i] = firstRow[minIndex];
                            firstRow[minIndex] = temp;
                        }
                    }
                    // The other three lists are ordered the same way, so every list is in board
                    // order before it reaches CheckLOrT.
                    if (secondColumn.Count >= 3)
                    {
                        int minIndex = 0;
                        for (int i = 0; i < secondColumn.Count - 1; ++i)
                        {
                            minIndex = i;
                            for (int j = i + 1; j < secondColumn.Count; ++j)
                            {
                                if ((double)secondColumn[j].x < (double)secondColumn[minIndex].x)
                                    minIndex = j;
                                if ((double)secondColumn[j].y < (double)secondColumn[minIndex].y)
                                    minIndex = j;
                            }
                            Vector2 temp = secondColumn[i];
                            secondColumn[i] = secondColumn[minIndex];
                            secondColumn[minIndex] = temp;
                        }
                    }
                    if (firstColumn.Count >= 3)
                    {
                        int minIndex = 0;
                        for (int i = 0; i < firstColumn.Count - 1; ++i)
                        {
                            minIndex = i;
                            for (int j = i + 1; j < firstColumn.Count; ++j)
                            {
                                if ((double)firstColumn[j].x < (double)firstColumn[minIndex].x)
                                    minIndex = j;
                                if ((double)firstColumn[j].y < (double)firstColumn[minIndex].y)
                                    minIndex = j;
                            }
                            Vector2 temp = firstColumn[i];
                            firstColumn[i] = firstColumn[minIndex];
                            firstColumn[minIndex] = temp;
                        }
                    }
                    if (secondRow.Count >= 3)
                    {
                        int minIndex = 0;
                        for (int i = 0; i < secondRow.Count - 1; ++i)
                        {
                            minIndex = i;
                            for (int j = i + 1; j < secondRow.Count; ++j)
                            {
                                if ((double)secondRow[j].x < (double)secondRow[minIndex].x)
                                    minIndex = j;
                                if ((double)secondRow[j].y < (double)secondRow[minIndex].y)
                                    minIndex = j;
                            }
                            Vector2 temp = secondRow[i];
                            secondRow[i] = secondRow[minIndex];
                            secondRow[minIndex] = temp;
                        }
                    }
                    // CheckLOrT takes a row list and a column list, and its result picks the
                    // handling. 1000 or more makes the row cell at index result-1000 a
                    // switchToSpecial gem. -42 runs neither block. Any other value is a row index
                    // for a switchToBomb gem. Four pairings are tried: first row/first column,
                    // first row/second column, second row/first column, second row/second column.
                    int firstShape = CheckLOrT(firstRow, firstColumn);
                    int shape;
                    // First pairing, upgrade path. firstShape - 1000 is the row index of the cell
                    // to convert; for example 1002 picks firstRow[2].
                    if (firstShape >= 1000)
                    {
                        for (int index = 0; index < firstRow.Count; ++index)
                        {
                            if (mainMatrix[(int)firstRow[index].x, (int)firstRow[index].y] != null && !mainMatrix[(int)firstRow[index].x, (int)firstRow[index].y].markedForDestroy)
                            {
                                GemScript component = mainMatrix[(int)firstRow[index].x, (int)firstRow[index].y];
                                // The chosen cell, or the cell after one that could not take the
                                // upgrade, is converted when it is plain. For example, if the
                                // chosen index 1 is already special and index 2 is plain, index 1
                                // joins the chain and index 2 becomes special.
                                if (index == firstShape - 1000 || makeSpecial)
                                {
                                    if (!component.typeOfGem.IsSpecial() && !component.typeOfGem.IsSpecialMinor())
                                    {
                                        component.switchToSpecial();
                                        makeSpecial = false;
                                    }
                                    else
                                    {
                                        // An already special or special-minor cell keeps its type,
                                        // joins the chain, and passes the upgrade on through
                                        // makeSpecial to the next cell handled.
                                        makeSpecial = true;
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        component.alreadyChecked = true;
                                        movingGems.Add(component);
                                    }
                                    // The score sum sits inside this branch, so it runs once for
                                    // each cell that takes the upgrade path. It covers every
                                    // occupied, unmarked cell of both lists and adds each one to
                                    // the running gemCount.
                                    int points = 0;
                                    foreach (Vector2 position in firstRow)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    foreach (Vector2 position in firstColumn)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    // Scored at the converted cell's own placeInMatrix, with its
                                    // colour read after switchToSpecial has run on it.
                                    AddPoints(component.placeInMatrix, points, component.typeOfGem.GemColor, true, true, gemCount);
                                }
                                else if (!component.alreadyChecked)
                                {
                                    // Other row cells that nothing has claimed yet simply join the
                                    // chain in row order.
                                    component.moving = true;
                                    component.numberInChain = chainIndex++;
                                    component.chainSuccessful = true;
                                    component.alreadyChecked = true;
                                    movingGems.Add(component);
                                }
                            }
                        }
                        // Column cells join the chain, except the corner taken from firstRow, so
                        // the converted gem is not chained along with its column.
                        for (int index = 0; index < firstColumn.Count; ++index)
                        {
                            if (mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y] != null && !mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y].markedForDestroy)
                            {
                                // Vector2 != compares coordinates, so the corner is recognised in
                                // the column list by position, not by index.
                                Vector2 corner = firstRow[firstShape - 1000];
                                GemScript gemScript = mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y];
                                if (!gemScript.alreadyChecked && firstColumn[index] != corner)
                                {
                                    gemScript.moving = true;
                                    gemScript.numberInChain = chainIndex++;
                                    gemScript.chainSuccessful = true;
                                    gemScript.alreadyChecked = true;
                                    movingGems.Add(gemScript);
                                }
                            }
                        }
                        // Both lists are replaced by empty ones. Later pairings then see them
                        // empty, and the straight-run passes, which need three or more entries,
                        // skip them.
                        firstRow = new List<Vector2>();
                        firstColumn = new List<Vector2>();
                    }
                    else if (firstShape != -42)
                    {
                        // Bomb path: the row cell at index firstShape, or the next one after a
                        // special cell, becomes a bomb. Unlike the upgrade path, this loop tests
                        // only for empty cells and does not test markedForDestroy.
                        for (int index = 0; index < firstRow.Count; ++index)
                        {
                            if (mainMatrix[(int)firstRow[index].x, (int)firstRow[index].y] != null)
                            {
                                GemScript gem = mainMatrix[(int)firstRow[index].x, (int)firstRow[index].y];
                                // toGoDown hands the bomb to the following row cell when the
                                // chosen one is already special or special-minor.
                                if (index == firstShape || toGoDown)
                                {
                                    if (!gem.typeOfGem.IsSpecial() && !gem.typeOfGem.IsSpecialMinor())
                                    {
                                        // The new bomb is taken back out of movingGems in case an
                                        // earlier step added it; List.Remove does nothing when it
                                        // is absent.
                                        gem.switchToBomb();
                                        toGoDown = false;
                                        movingGems.Remove(gem);
                                    }
                                    else if (firstRow.Count - 1 == index)
                                    {
                                        // When the special cell is last in the row there is no
                                        // following cell. The cell at index-1 of secondRow is
                                        // reset instead, to not moving, unsuccessful and
                                        // unchecked, and made a bomb. The special last cell is
                                        // flagged as chained but not appended to movingGems here.
                                        gem.moving = true;
                                        gem.numberInChain = chainIndex++;
                                        gem.chainSuccessful = true;
                                        gem.alreadyChecked = true;
                                        // The lookup can throw. Index -1, or a secondRow with
                                        // fewer than index entries, throws
                                        // ArgumentOutOfRangeException, and an empty cell fails on
                                        // the first field write. The catch only logs, and no bomb
                                        // is placed.
                                        try
                                        {
                                            gem = mainMatrix[(int)secondRow[index - 1].x, (int)secondRow[index - 1].y];
                                            gem.toMove = gem.moving = false;
                                            gem.numberInChain = chainIndex++;
                                            gem.chainSuccessful = false;
                                            gem.alreadyChecked = false;
                                            gem.switchToBomb();
                                        }
                                        catch
                                        {
                                            Debug.Log("NOT GOOD! CHECK THIS LOG!!!!!!");
                                        }
                                    }
                                    else
                                    {
                                        // A special cell that is not last joins the chain and
                                        // raises toGoDown, so the next row cell gets the bomb.
                                        toGoDown = true;
                                        gem.moving = true;
                                        gem.numberInChain = chainIndex++;
                                        gem.chainSuccessful = true;
                                        gem.alreadyChecked = true;
                                        movingGems.Add(gem);
                                    }
                                    // Summed over both lists each time this branch runs, exactly
                                    // as on the upgrade path.
                                    int points = 0;
                                    foreach (Vector2 position in firstRow)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    foreach (Vector2 position in firstColumn)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    // Scored at the position of the cell that took this path, with
                                    // its colour read after any switchToBomb.
                                    AddPoints(gem.placeInMatrix, points, gem.typeOfGem.GemColor, true, true, gemCount);
                                }
                                else if (!gem.alreadyChecked)
                                {
                                    gem.moving = true;
                                    gem.numberInChain = chainIndex++;
                                    gem.chainSuccessful = true;
                                    gem.alreadyChecked = true;
                                    movingGems.Add(gem);
                                }
                            }
                        }
                        for (int index = 0; index < firstColumn.Count; ++index)
                        {
                            if (mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y] != null && !mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y].markedForDestroy)
                            {
                                GemScript gemScript = mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y];
                                // Column cells join the chain except the one at
                                // firstRow[firstShape], the originally chosen cell. That cell is
                                // still the excluded one even when toGoDown moved the bomb further
                                // along the row.
                                if (!gemScript.alreadyChecked && firstColumn[index] != firstRow[firstShape])
                                {
                                    gemScript.moving = true;
                                    gemScript.numberInChain = chainIndex++;
                                    gemScript.chainSuccessful = true;
                                    gemScript.alreadyChecked = true;
                                    movingGems.Add(gemScript);
                                }
                            }
                        }
                        // Emptied like the lists of the upgrade block, so these two lists take
                        // part in no further pass.
                        firstRow = new List<Vector2>();
                        firstColumn = new List<Vector2>();
                    }
                    // Second pairing: the first cell's row with the second cell's column. If the
                    // first pairing used firstRow, it is empty by now.
                    shape = CheckLOrT(firstRow, secondColumn);
                    if (shape >= 1000)
                    {
                        for (int index = 0; index < firstRow.Count; ++index)
                        {
                            if (mainMatrix[(int)firstRow[index].x, (int)firstRow[index].y] != null && !mainMatrix[(int)firstRow[index].x, (int)firstRow[index].y].markedForDestroy)
                            {
                                GemScript component = mainMatrix[(int)firstRow[index].x, (int)firstRow[index].y];
                                // makeSpecial is shared, so a value left true by an earlier block
                                // applies here from the first cell of firstRow onward.
                                if (index == shape - 1000 || makeSpecial)
                                {
                                    if (!component.typeOfGem.IsSpecial() && !component.typeOfGem.IsSpecialMinor())
                                    {
                                        component.switchToSpecial();
                                        makeSpecial = false;
                                    }
                                    else
                                    {
                                        makeSpecial = true;
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        component.alreadyChecked = true;
                                        movingGems.Add(component);
                                    }
                                    // The sum now runs over firstRow and secondColumn, the two
                                    // lists of this pairing.
                                    int points = 0;
                                    foreach (Vector2 position in firstRow)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    foreach (Vector2 position in secondColumn)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    // Scored at the converted cell, as in the first pairing.
                                    AddPoints(component.placeInMatrix, points, component.typeOfGem.GemColor, true, true, gemCount);
                                }
                                else if (!component.alreadyChecked)
                                {
                                    component.moving = true;
                                    component.numberInChain = chainIndex++;
                                    component.chainSuccessful = true;
                                    component.alreadyChecked = true;
                                    movingGems.Add(component);
                                }
                            }
                        }
                        // Column entries now come from secondColumn, while the excluded corner is
                        // still read from firstRow at shape - 1000.
                        for (int index = 0; index < secondColumn.Count; ++index)
                        {
                            if (mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y] != null && !mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y].markedForDestroy)
                            {
                                Vector2 corner = firstRow[shape - 1000];
                                GemScript component = mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y];
                                if (!component.alreadyChecked && secondColumn[index] != corner)
                                {
                                    component.moving = true;
                                    component.numberInChain = chainIndex++;
                                    component.chainSuccessful = true;
                                    component.alreadyChecked = true;
                                    movingGems.Add(component);
                                }
                            }
                        }
                        // Emptying both lists keeps this shape out of the later pairings and the
                        // straight-run passes.
                        firstRow = new List<Vector2>();
                        secondColumn = new List<Vector2>();
                    }
                    else if (shape != -42)
                    {
                        // Bomb path for the second pairing, with shape as a direct index into
                        // firstRow.
                        for (int index = 0; index < firstRow.Count; ++index)
                        {
                            if (mainMatrix[(int)firstRow[index].x, (int)firstRow[index].y] != null)
                            {
                                GemScript gem = mainMatrix[(int)firstRow[index].x, (int)firstRow[index].y];
                                // A toGoDown left true by the first pairing makes the first row
                                // cell here take the bomb.
                                if (index == shape || toGoDown)
                                {
                                    if (!gem.typeOfGem.IsSpecial() && !gem.typeOfGem.IsSpecialMinor())
                                    {
                                        // Converting a plain cell ends any pending hand-off and
                                        // takes the gem out of movingGems.
                                        gem.switchToBomb();
                                        toGoDown = false;
                                        movingGems.Remove(gem);
                                    }
                                    else if (firstRow.Count - 1 == index)
                                    {
                                        // As in the first pairing, a special last cell sends the
                                        // bomb to the cell at index-1 of secondRow.
                                        gem.moving = true;
                                        gem.numberInChain = chainIndex++;
                                        gem.chainSuccessful = true;
                                        gem.alreadyChecked = true;
                                        try
                                        {
                                            // Failures of this lookup are caught and logged, as in
                                            // the first pairing, and then no gem is converted.
                                            gem = mainMatrix[(int)secondRow[index - 1].x, (int)secondRow[index - 1].y];
                                            gem.toMove = gem.moving = false;
                                            gem.numberInChain = chainIndex++;
                                            gem.chainSuccessful = false;
                                            gem.alreadyChecked = false;
                                            gem.switchToBomb();
                                        }
                                        catch
                                        {
                                            Debug.Log("NOT GOOD! CHECK THIS LOG!!!!!!");
                                        }
                                    }
                                    else
                                    {
                                        // The bomb moves on to the next cell of firstRow through
                                        // toGoDown.
                                        toGoDown = true;
                                        gem.moving = true;
                                        gem.numberInChain = chainIndex++;
                                        gem.chainSuccessful = true;
                                        gem.alreadyChecked = true;
                                        movingGems.Add(gem);
                                    }
                                    // Points and the running gemCount cover firstRow and
                                    // secondColumn.
                                    int points = 0;
                                    foreach (Vector2 position in firstRow)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    foreach (Vector2 position in secondColumn)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    // Scored at the cell handled on this path, with its current
                                    // colour.
                                    AddPoints(gem.placeInMatrix, points, gem.typeOfGem.GemColor, true, true, gemCount);
                                }
                                else if (!gem.alreadyChecked)
                                {
                                    gem.moving = true;
                                    gem.numberInChain = chainIndex++;
                                    gem.chainSuccessful = true;
                                    gem.alreadyChecked = true;
                                    movingGems.Add(gem);
                                }
                            }
                        }
                        // Cells of secondColumn join the chain, except the one equal to
                        // firstRow[shape].
                        for (int index = 0; index < secondColumn.Count; ++index)
                        {
                            if (mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y] != null && !mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y].markedForDestroy)
                            {
                                GemScript gemScript = mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y];
                                if (!gemScript.alreadyChecked && secondColumn[index] != firstRow[shape])
                                {
                                    gemScript.moving = true;
                                    gemScript.numberInChain = chainIndex++;
                                    gemScript.chainSuccessful = true;
                                    gemScript.alreadyChecked = true;
                                    movingGems.Add(gemScript);
                                }
                            }
                        }
                        // Both lists of this pairing are emptied once it is handled.
                        firstRow = new List<Vector2>();
                        secondColumn = new List<Vector2>();
                    }
                    // Third pairing: the second cell's row with the first cell's column. From here
                    // on, row indices refer to secondRow.
                    shape = CheckLOrT(secondRow, firstColumn);
                    if (shape >= 1000)
                    {
                        // Upgrade path on secondRow; the cell to convert is secondRow[shape -
                        // 1000].
                        for (int index = 0; index < secondRow.Count; ++index)
                        {
                            if (mainMatrix[(int)secondRow[index].x, (int)secondRow[index].y] != null && !mainMatrix[(int)secondRow[index].x, (int)secondRow[index].y].markedForDestroy)
                            {
                                GemScript component = mainMatrix[(int)secondRow[index].x, (int)secondRow[index].y];
                                // A makeSpecial left over from the first two pairings is picked up
                                // by the first occupied cell of secondRow.
                                if (index == shape - 1000 || makeSpecial)
                                {
                                    if (!component.typeOfGem.IsSpecial() && !component.typeOfGem.IsSpecialMinor())
                                    {
                                        component.switchToSpecial();
                                        makeSpecial = false;
                                    }
                                    else
                                    {
                                        makeSpecial = true;
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        component.alreadyChecked = true;
                                        movingGems.Add(component);
                                    }
                                    // Sum over secondRow and firstColumn, added to the running
                                    // gemCount.
                                    int points = 0;
                                    foreach (Vector2 position in secondRow)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    foreach (Vector2 position in firstColumn)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    // Scored at the converted cell of secondRow.
                                    AddPoints(component.placeInMatrix, points, component.typeOfGem.GemColor, true, true, gemCount);
                                }
                                else if (!component.alreadyChecked)
                                {
                                    component.moving = true;
                                    component.numberInChain = chainIndex++;
                                    component.chainSuccessful = true;
                                    component.alreadyChecked = true;
                                    movingGems.Add(component);
                                }
                            }
                        }
                        // firstColumn cells are chained, except the corner secondRow[shape -
                        // 1000].
                        for (int index = 0; index < firstColumn.Count; ++index)
                        {
                            if (mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y] != null && !mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y].markedForDestroy)
                            {
                                Vector2 corner = secondRow[shape - 1000];
                                GemScript component = mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y];
                                if (!component.alreadyChecked && firstColumn[index] != corner)
                                {
                                    component.moving = true;
                                    component.numberInChain = chainIndex++;
                                    component.chainSuccessful = true;
                                    component.alreadyChecked = true;
                                    movingGems.Add(component);
                                }
                            }
                        }
                        // Emptying these lists stops secondRow and firstColumn from being scored
                        // again below.
                        secondRow = new List<Vector2>();
                        firstColumn = new List<Vector2>();
                    }
                    else if (shape != -42)
                    {
                        // Bomb path for the third pairing, indexing secondRow directly with shape.
                        for (int index = 0; index < secondRow.Count; ++index)
                        {
                            if (mainMatrix[(int)secondRow[index].x, (int)secondRow[index].y] != null)
                            {
                                GemScript gem = mainMatrix[(int)secondRow[index].x, (int)secondRow[index].y];
                                // The chosen secondRow cell, or the one after a special cell,
                                // becomes the bomb.
                                if (index == shape || toGoDown)
                                {
                                    if (!gem.typeOfGem.IsSpecial() && !gem.typeOfGem.IsSpecialMinor())
                                    {
                                        gem.switchToBomb();
                                        toGoDown = false;
                                        movingGems.Remove(gem);
                                    }
                                    else if (secondRow.Count - 1 == index)
                                    {
                                        // A special last cell is chained, and its left-hand
                                        // neighbour in secondRow, at index-1, is reset and made a
                                        // bomb.
                                        gem.moving = true;
                                        gem.numberInChain = chainIndex++;
                                        gem.chainSuccessful = true;
                                        gem.alreadyChecked = true;
                                        try
                                        {
                                            // Here the index-1 lookup falls in the same list as
                                            // the row being walked, so with three or more cells it
                                            // stays inside the list.
                                            gem = mainMatrix[(int)secondRow[index - 1].x, (int)secondRow[index - 1].y];
                                            gem.toMove = gem.moving = false;
                                            gem.numberInChain = chainIndex++;
                                            gem.chainSuccessful = false;
                                            gem.alreadyChecked = false;
                                            gem.switchToBomb();
                                        }
                                        catch
                                        {
                                            Debug.Log("NOT GOOD! CHECK THIS LOG!!!!!!");
                                        }
                                    }
                                    else
                                    {
                                        // Hands the bomb on to the next secondRow cell.
                                        toGoDown = true;
                                        gem.moving = true;
                                        gem.numberInChain = chainIndex++;
                                        gem.chainSuccessful = true;
                                        gem.alreadyChecked = true;
                                        movingGems.Add(gem);
                                    }
                                    // Sum over secondRow and firstColumn.
                                    int points = 0;
                                    foreach (Vector2 position in secondRow)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    foreach (Vector2 position in firstColumn)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    AddPoints(gem.placeInMatrix, points, gem.typeOfGem.GemColor, true, true, gemCount);
                                }
                                else if (!gem.alreadyChecked)
                                {
                                    gem.moving = true;
                                    gem.numberInChain = chainIndex++;
                                    gem.chainSuccessful = true;
                                    gem.alreadyChecked = true;
                                    movingGems.Add(gem);
                                }
                            }
                        }
                        // Column cells from firstColumn join the chain.
                        for (int index = 0; index < firstColumn.Count; ++index)
                        {
                            if (mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y] != null && !mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y].markedForDestroy)
                            {
                                GemScript gemScript = mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y];
                                // The bomb's originally chosen position, secondRow[shape], is left
                                // out of the column claim.
                                if (!gemScript.alreadyChecked && firstColumn[index] != secondRow[shape])
                                {
                                    gemScript.moving = true;
                                    gemScript.numberInChain = chainIndex++;
                                    gemScript.chainSuccessful = true;
                                    gemScript.alreadyChecked = true;
                                    movingGems.Add(gemScript);
                                }
                            }
                        }
                        // Both lists are emptied for the passes that follow.
                        secondRow = new List<Vector2>();
                        firstColumn = new List<Vector2>();
                    }
                    // Fourth pairing: both lists belong to the second cell, so they cross at
                    // selekcija2.
                    shape = CheckLOrT(secondRow, secondColumn);
                    if (shape >= 1000)
                    {
                        // Upgrade path for the second cell's own row and column.
                        for (int index = 0; index < secondRow.Count; ++index)
                        {
                            if (mainMatrix[(int)secondRow[index].x, (int)secondRow[index].y] != null && !mainMatrix[(int)secondRow[index].x, (int)secondRow[index].y].markedForDestroy)
                            {
                                GemScript component = mainMatrix[(int)secondRow[index].x, (int)secondRow[index].y];
                                // Either the chosen cell or the cell after a special one receives
                                // switchToSpecial.
                                if (index == shape - 1000 || makeSpecial)
                                {
                                    if (!component.typeOfGem.IsSpecial() && !component.typeOfGem.IsSpecialMinor())
                                    {
                                        component.switchToSpecial();
                                        makeSpecial = false;
                                    }
                                    else
                                    {
                                        makeSpecial = true;
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        component.alreadyChecked = true;
                                        movingGems.Add(component);
                                    }
                                    // Sum over secondRow and secondColumn, each counted into the
                                    // running gemCount.
                                    int points = 0;
                                    foreach (Vector2 position in secondRow)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    foreach (Vector2 position in secondColumn)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    // Scored at the converted cell, using its colour after the
                                    // switch.
                                    AddPoints(component.placeInMatrix, points, component.typeOfGem.GemColor, true, true, gemCount);
                                }
                                else if (!component.alreadyChecked)
                                {
                                    component.moving = true;
                                    component.numberInChain = chainIndex++;
                                    component.chainSuccessful = true;
                                    component.alreadyChecked = true;
                                    movingGems.Add(component);
                                }
                            }
                        }
                        // secondColumn cells are chained except the corner.
                        for (int index = 0; index < secondColumn.Count; ++index)
                        {
                            if (mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y] != null && !mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y].markedForDestroy)
                            {
                                GemScript component = mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y];
                                // The corner is read inside the loop as secondRow[shape - 1000];
                                // it does not change between iterations.
                                Vector2 corner = secondRow[shape - 1000];
                                if (!component.alreadyChecked && secondColumn[index] != corner)
                                {
                                    component.moving = true;
                                    component.numberInChain = chainIndex++;
                                    component.chainSuccessful = true;
                                    component.alreadyChecked = true;
                                    movingGems.Add(component);
                                }
                            }
                        }
                        // Emptied before the straight-run passes so this shape is not scored
                        // twice.
                        secondRow = new List<Vector2>();
                        secondColumn = new List<Vector2>();
                    }
                    else if (shape != -42)
                    {
                        // Bomb path for the fourth pairing.
                        for (int index = 0; index < secondRow.Count; ++index)
                        {
                            if (mainMatrix[(int)secondRow[index].x, (int)secondRow[index].y] != null)
                            {
                                GemScript gem = mainMatrix[(int)secondRow[index].x, (int)secondRow[index].y];
                                // Same choice as before: the chosen index, or the next cell while
                                // toGoDown is pending.
                                if (index == shape || toGoDown)
                                {
                                    if (!gem.typeOfGem.IsSpecial() && !gem.typeOfGem.IsSpecialMinor())
                                    {
                                        gem.switchToBomb();
                                        toGoDown = false;
                                        movingGems.Remove(gem);
                                    }
                                    else if (secondRow.Count - 1 == index)
                                    {
                                        // A special last cell is chained and its secondRow
                                        // neighbour at index-1 is reset and made a bomb.
                                        gem.moving = true;
                                        gem.numberInChain = chainIndex++;
                                        gem.chainSuccessful = true;
                                        gem.alreadyChecked = true;
                                        try
                                        {
                                            // The neighbour lookup is guarded the same way as in
                                            // the other bomb blocks.
                                            gem = mainMatrix[(int)secondRow[index - 1].x, (int)secondRow[index - 1].y];
                                            gem.toMove = gem.moving = false;
                                            gem.numberInChain = chainIndex++;
                                            gem.chainSuccessful = false;
                                            gem.alreadyChecked = false;
                                            gem.switchToBomb();
                                        }
                                        catch
                                        {
                                            Debug.Log("NOT GOOD! CHECK THIS LOG!!!!!!");
                                        }
                                        // Only this bomb block removes gem from movingGems after
                                        // the try. If the reassignment succeeded, gem is the new
                                        // bomb. If the lookup threw before it, gem is still the
                                        // special last cell, which is then dropped from the list.
                                        movingGems.Remove(gem);
                                    }
                                    else
                                    {
                                        toGoDown = true;
                                        gem.moving = true;
                                        gem.numberInChain = chainIndex++;
                                        gem.chainSuccessful = true;
                                        gem.alreadyChecked = true;
                                        movingGems.Add(gem);
                                    }
                                    // Sum over the second cell's row and column.
                                    int points = 0;
                                    foreach (Vector2 position in secondRow)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    foreach (Vector2 position in secondColumn)
                                    {
                                        if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                                        {
                                            points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                            ++gemCount;
                                        }
                                    }
                                    // Scored at the gem variable's position. After a successful
                                    // hand-off to index-1, that is the neighbour that became the
                                    // bomb.
                                    AddPoints(gem.placeInMatrix, points, gem.typeOfGem.GemColor, true, true, gemCount);
                                }
                                else if (!gem.alreadyChecked)
                                {
                                    gem.moving = true;
                                    gem.numberInChain = chainIndex++;
                                    gem.chainSuccessful = true;
                                    gem.alreadyChecked = true;
                                    movingGems.Add(gem);
                                }
                            }
                        }
                        // The second cell's column is chained apart from the bomb's chosen
                        // position.
                        for (int index = 0; index < secondColumn.Count; ++index)
                        {
                            if (mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y] != null && !mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y].markedForDestroy)
                            {
                                GemScript gemScript = mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y];
                                // The excluded cell is secondRow[shape], the index CheckLOrT
                                // returned.
                                if (!gemScript.alreadyChecked && secondColumn[index] != secondRow[shape])
                                {
                                    gemScript.moving = true;
                                    gemScript.numberInChain = chainIndex++;
                                    gemScript.chainSuccessful = true;
                                    gemScript.alreadyChecked = true;
                                    movingGems.Add(gemScript);
                                }
                            }
                        }
                        // Emptied so the straight-run passes below skip this shape.
                        secondRow = new List<Vector2>();
                        secondColumn = new List<Vector2>();
                    }
                    // Straight runs: each list that survived the shape passes with three or more
                    // entries is scored and claimed, in the order secondRow, secondColumn,
                    // firstColumn, firstRow.
                    if (secondRow.Count >= 3)
                    {
                        int points = 0;
                        // color ends as the colour of the last occupied, unmarked cell in the
                        // list, or White if none qualifies.
                        GemColorEnum color = GemColorEnum.White;
                        foreach (Vector2 position in secondRow)
                        {
                            if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                            {
                                color = mainMatrix[(int)position.x, (int)position.y].typeOfGem.GemColor;
                                points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                ++gemCount;
                            }
                        }
                        // The score is anchored at the middle entry: index 1 of a run of 3, index
                        // 2 of a run of 4 or 5. gemCount keeps growing, so this call receives the
                        // total across every earlier pass as well.
                        AddPoints(secondRow[secondRow.Count / 2], points, color, true, true, gemCount);
                        // The run is ordered again before its cells are walked, so index 2 in a
                        // run of five is the middle cell from the left.
                        int minIndex = 0;
                        for (int i = 0; i < secondRow.Count - 1; ++i)
                        {
                            minIndex = i;
                            for (int j = i + 1; j < secondRow.Count; ++j)
                            {
                                if ((double)secondRow[j].x < (double)secondRow[minIndex].x)
                                    minIndex = j;
                                if ((double)secondRow[j].y < (double)secondRow[minIndex].y)
                                    minIndex = j;
                            }
                            Vector2 temp = secondRow[i];
                            secondRow[i] = secondRow[minIndex];
                            secondRow[minIndex] = temp;
                        }
                        for (int index = 0; index < secondRow.Count; ++index)
                        {
                            // No null test here: every entry must be an occupied cell, or
                            // GetComponent fails on the empty slot.
                            GemScript component = mainMatrix[(int)secondRow[index].x, (int)secondRow[index].y].GetComponent<GemScript>();
                            // A run of five or more puts a switchToSpecial gem on its third cell.
                            // A makeSpecial carried from an earlier cell or pass applies to
                            // whichever cell comes next.
                            if (secondRow.Count >= 5 && index == 2 || makeSpecial)
                            {
                                // CreateSpecials() is asked each time an upgrade is due. A true
                                // result skips the upgrade, and the cell falls through to the
                                // checks below.
                                if (!CreateSpecials())
                                {
                                    if (!component.typeOfGem.IsSpecial() && !component.typeOfGem.IsSpecialMinor())
                                    {
                                        component.switchToSpecial();
                                        makeSpecial = false;
                                    }
                                    else
                                    {
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        component.alreadyChecked = true;
                                        movingGems.Add(component);
                                        makeSpecial = true;
                                    }
                                    // continue skips the plain chain claim, so a converted gem
                                    // stays on the board and an already-chained special is not
                                    // added twice.
                                    continue;
                                }
                            }
                            // A run of exactly four gives a striped gem on a swapped cell, or on
                            // the next cell while toGoDown is pending.
                            if (secondRow.Count == 4 && (secondRow[index] == selekcija || secondRow[index] == selekcija2) || toGoDown)
                            {
                                if (!CreateSpecials())
                                {
                                    if (!component.typeOfGem.IsSpecial() && !component.typeOfGem.IsSpecialMinor())
                                    {
                                        toGoDown = false;
                                        // Equal x means the swap was within one column, so the
                                        // stripe is vertical. A swap of (3,2) with (3,3) calls
                                        // switchToSpecialVertical, while (3,2) with (4,2) calls
                                        // switchToSpecialHorizontal.
                                        if ((double)selekcija.x == (double)selekcija2.x)
                                            component.switchToSpecialVertical();
                                        else
                                            component.switchToSpecialHorizontal();
                                    }
                                    else
                                    {
                                        // An already special or special-minor cell joins the chain
                                        // and passes the stripe to the next cell through toGoDown.
                                        toGoDown = true;
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        component.alreadyChecked = true;
                                        movingGems.Add(component);
                                    }
                                    // A converted cell is not chained, just like the five-run case
                                    // above.
                                    continue;
                                }
                            }
                            // Every other unclaimed cell joins the chain with the next chainIndex.
                            if (!component.alreadyChecked)
                            {
                                component.moving = true;
                                component.numberInChain = chainIndex++;
                                component.chainSuccessful = true;
                                component.alreadyChecked = true;
                                movingGems.Add(component);
                            }
                        }
                    }
                    // Same scoring and claiming for the second cell's column, which survives only
                    // if no pairing emptied it.
                    if (secondColumn.Count >= 3)
                    {
                        int points = 0;
                        GemColorEnum color = GemColorEnum.White;
                        foreach (Vector2 position in secondColumn)
                        {
                            if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                            {
                                color = mainMatrix[(int)position.x, (int)position.y].typeOfGem.GemColor;
                                points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                ++gemCount;
                            }
                        }
                        // For a column, the middle entry by count is the middle cell from the top
                        // once the list is ordered by y.
                        AddPoints(secondColumn[secondColumn.Count / 2], points, color, true, true, gemCount);
                        int minIndex = 0;
                        // Column entries share one x, so this sort orders them by y.
                        for (int i = 0; i < secondColumn.Count - 1; ++i)
                        {
                            minIndex = i;
                            for (int j = i + 1; j < secondColumn.Count; ++j)
                            {
                                if ((double)secondColumn[j].x < (double)secondColumn[minIndex].x)
                                    minIndex = j;
                                if ((double)secondColumn[j].y < (double)secondColumn[minIndex].y)
                                    minIndex = j;
                            }
                            Vector2 temp = secondColumn[i];
                            secondColumn[i] = secondColumn[minIndex];
                            secondColumn[minIndex] = temp;
                        }
                        for (int index = 0; index < secondColumn.Count; ++index)
                        {
                            GemScript component = mainMatrix[(int)secondColumn[index].x, (int)secondColumn[index].y].GetComponent<GemScript>();
                            // The third cell of a five-run column becomes special, or the next
                            // cell while makeSpecial is pending.
                            if (secondColumn.Count >= 5 && index == 2 || makeSpecial)
                            {
                                if (!CreateSpecials())
                                {
                                    if (!component.typeOfGem.IsSpecial() && !component.typeOfGem.IsSpecialMinor())
                                    {
                                        component.switchToSpecial();
                                        makeSpecial = false;
                                    }
                                    else
                                    {
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        component.alreadyChecked = true;
                                        movingGems.Add(component);
                                        makeSpecial = true;
                                    }
                                    continue;
                                }
                            }
                            // A four-gem column stripes the swapped cell in it, with the same
                            // vertical or horizontal rule as the rows.
                            if (secondColumn.Count == 4 && (secondColumn[index] == selekcija || secondColumn[index] == selekcija2) || toGoDown)
                            {
                                if (!CreateSpecials())
                                {
                                    if (!component.typeOfGem.IsSpecial() && !component.typeOfGem.IsSpecialMinor())
                                    {
                                        toGoDown = false;
                                        // The stripe direction comes from the swap, not from the
                                        // run: any swap within a column gives a vertical stripe.
                                        if ((double)selekcija.x == (double)selekcija2.x)
                                            component.switchToSpecialVertical();
                                        else
                                            component.switchToSpecialHorizontal();
                                    }
                                    else
                                    {
                                        toGoDown = true;
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        component.alreadyChecked = true;
                                        movingGems.Add(component);
                                    }
                                    continue;
                                }
                            }
                            // Remaining column cells are chained in top-to-bottom order.
                            if (!component.alreadyChecked)
                            {
                                component.moving = true;
                                component.numberInChain = chainIndex++;
                                component.chainSuccessful = true;
                                component.alreadyChecked = true;
                                movingGems.Add(component);
                            }
                        }
                    }
                    // The first cell's column is handled the same way if it was not consumed by a
                    // shape.
                    if (firstColumn.Count >= 3)
                    {
                        int points = 0;
                        GemColorEnum color = GemColorEnum.White;
                        foreach (Vector2 position in firstColumn)
                        {
                            if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                            {
                                color = mainMatrix[(int)position.x, (int)position.y].typeOfGem.GemColor;
                                points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                ++gemCount;
                            }
                        }
                        // The middle of firstColumn by count anchors the score, with the running
                        // gemCount.
                        AddPoints(firstColumn[firstColumn.Count / 2], points, color, true, true, gemCount);
                        int minIndex = 0;
                        for (int i = 0; i < firstColumn.Count - 1; ++i)
                        {
                            minIndex = i;
                            for (int j = i + 1; j < firstColumn.Count; ++j)
                            {
                                if ((double)firstColumn[j].x < (double)firstColumn[minIndex].x)
                                    minIndex = j;
                                if ((double)firstColumn[j].y < (double)firstColumn[minIndex].y)
                                    minIndex = j;
                            }
                            Vector2 temp = firstColumn[i];
                            firstColumn[i] = firstColumn[minIndex];
                            firstColumn[minIndex] = temp;
                        }
                        for (int index = 0; index < firstColumn.Count; ++index)
                        {
                            GemScript component = mainMatrix[(int)firstColumn[index].x, (int)firstColumn[index].y].GetComponent<GemScript>();
                            // Five or more in firstColumn puts the special on index 2, subject to
                            // CreateSpecials().
                            if (firstColumn.Count >= 5 && index == 2 || makeSpecial)
                            {
                                if (!CreateSpecials())
                                {
                                    if (!component.typeOfGem.IsSpecial() && !component.typeOfGem.IsSpecialMinor())
                                    {
                                        component.switchToSpecial();
                                        makeSpecial = false;
                                    }
                                    else
                                    {
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        component.alreadyChecked = true;
                                        movingGems.Add(component);
                                        makeSpecial = true;
                                    }
                                    continue;
                                }
                            }
                            // Four in firstColumn stripes the swapped cell found in it, or hands
                            // the stripe on through toGoDown.
                            if (firstColumn.Count == 4 && (firstColumn[index] == selekcija || firstColumn[index] == selekcija2) || toGoDown)
                            {
                                if (!CreateSpecials())
                                {
                                    if (!component.typeOfGem.IsSpecial() && !component.typeOfGem.IsSpecialMinor())
                                    {
                                        toGoDown = false;
                                        if ((double)selekcija.x == (double)selekcija2.x)
                                            component.switchToSpecialVertical();
                                        else
                                            component.switchToSpecialHorizontal();
                                    }
                                    else
                                    {
                                        toGoDown = true;
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        component.alreadyChecked = true;
                                        movingGems.Add(component);
                                    }
                                    continue;
                                }
                            }
                            // Other firstColumn cells join the chain.
                            if (!component.alreadyChecked)
                            {
                                component.moving = true;
                                component.numberInChain = chainIndex++;
                                component.chainSuccessful = true;
                                component.alreadyChecked = true;
                                movingGems.Add(component);
                            }
                        }
                    }
                    // The first cell's row comes last. It was ordered at the start and is not
                    // sorted again here, so its indices follow that earlier order.
                    if (firstRow.Count >= 3)
                    {
                        int points = 0;
                        GemColorEnum color = GemColorEnum.White;
                        foreach (Vector2 position in firstRow)
                        {
                            if (mainMatrix[(int)position.x, (int)position.y] != null && !mainMatrix[(int)position.x, (int)position.y].markedForDestroy)
                            {
                                color = mainMatrix[(int)position.x, (int)position.y].typeOfGem.GemColor;
                                points = points + mainMatrix[(int)position.x, (int)position.y].pointValue;
                                ++gemCount;
                            }
                        }
                        // Scored at the middle of firstRow with the colour found above.
                        AddPoints(firstRow[firstRow.Count / 2], points, color, true, true, gemCount);
                        for (int index = 0; index < firstRow.Count; ++index)
                        {
                            GemScript component = mainMatrix[(int)firstRow[index].x, (int)firstRow[index].y].GetComponent<GemScript>();
                            // Any makeSpecial still pending from earlier passes lands on the first
                            // cell of this row that reaches this test.
                            if (firstRow.Count >= 5 && index == 2 || makeSpecial)
                            {
                                if (!CreateSpecials())
                                {
                                    if (!component.typeOfGem.IsSpecial() && !component.typeOfGem.IsSpecialMinor())
                                    {
                                        component.switchToSpecial();
                                        makeSpecial = false;
                                    }
                                    else
                                    {
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        component.alreadyChecked = true;
                                        movingGems.Add(component);
                                        makeSpecial = true;
                                    }
                                    continue;
                                }
                            }
                            // If a special cell passes toGoDown on from the last entry here, no
                            // later cell remains and the stripe is not placed.
                            if (firstRow.Count == 4 && (firstRow[index] == selekcija || firstRow[index] == selekcija2) || toGoDown)
                            {
                                if (!CreateSpecials())
                                {
                                    if (!component.typeOfGem.IsSpecial() && !component.typeOfGem.IsSpecialMinor())
                                    {
                                        toGoDown = false;
                                        if ((double)selekcija.x == (double)selekcija2.x)
                                            component.switchToSpecialVertical();
                                        else
                                            component.switchToSpecialHorizontal();
                                    }
                                    else
                                    {
                                        toGoDown = true;
                                        component.moving = true;
                                        component.numberInChain = chainIndex++;
                                        component.chainSuccessful = true;
                                        component.alreadyChecked = true;
                                        movingGems.Add(component);
                                    }
                                    continue;
                                }
                            }
                            // Unclaimed cells of firstRow join the chain, finishing the
                            // ordinary-swap handling.
                            if (!component.alreadyChecked)
                            {
                                component.moving = true;
                                component.numberInChain = chainIndex++;
                                component.chainSuccessful = true;
                                component.alreadyChecked = true;
                                movingGems.Add(component);
                            }
                        }
                    }
                }
            }
            // Raised after every branch, and also for calls whose cells were not adjacent.
            checkHoles = true;
        }
    }
}
