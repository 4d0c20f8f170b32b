/*
 * Handles two parts of a match-style board held in mainMatrix, indexed [x, y] with x bounded by
 * numberOfColumns and y by numberOfRows. NotifyNeighbours reacts to a cleared cell by visiting its
 * four orthogonal neighbours: it breaks stones or item protection, stuns jumpers, or marks special
 * gems as chained and queues them in movingGems. SelectGem takes player input in two phases. A
 * call with isStart true records the first gem in selectedGem. A later call with the second cell
 * either performs a swap that CheckChain accepts, or plays a there-and-back bounce and schedules
 * AllowNextMove. Both methods share movingGems, destroyedContagious and the per-gem flags moving,
 * chainSuccessful, alreadyChecked and numberInChain.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyNamespace
{
    public partial class InGameManager : MonoBehaviour
    {
        /// <summary>
        /// Visits the neighbours in a fixed order: up (y + 1), down (y - 1), right (x + 1), then
        /// left (x - 1). Each neighbour is skipped if it is outside the board, empty, or already
        /// markedForDestroy. Gem types with no branch below are left untouched. Example: for
        /// pozition (2, 0), the down neighbour fails the y - 1 &gt;= 0 check and is skipped, so at
        /// most three cells are visited. The bounds are tested on the float coordinates and the
        /// indices are then truncated with (int).
        /// </summary>
        public void NotifyNeighbours(Vector2 pozition)
        {
            //OKOLE
            if (pozition.y + 1 < numberOfRows && mainMatrix[(int)pozition.x, (int)pozition.y + 1] != null && !mainMatrix[(int)pozition.x, (int)pozition.y + 1].markedForDestroy)
            {
                // The stone test comes before every GemType test, so a stone that is not yet
                // checked is always broken here. A stone that is already checked fails this
                // condition and falls through to the type comparisons below.
                if (mainMatrix[(int)pozition.x, (int)pozition.y + 1].typeOfGem.IsStone() && !mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked)
                {
                    // Stones are broken without being added to movingGems or flagged as chained.
                    mainMatrix[(int)pozition.x, (int)pozition.y + 1].BreakStone();
                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y + 1].typeOfGem.GemType == GemTypeEnum.Contagious)
                {
                    // The alreadyChecked guard keeps a gem from being queued twice when two
                    // cleared cells both touch it in the same pass.
                    if (!mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked)
                    {
                        // Adding the gem to movingGems hands it to the move/destroy processing
                        // that iterates that list. The four fields set below are the same group
                        // used by every consumed gem type, so change them together.
                        movingGems.Add(mainMatrix[(int)pozition.x, (int)pozition.y + 1]);
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].moving = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].chainSuccessful = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked = true;

                        // A neighbour swept in this way is counted as the first member of its own
                        // chain.
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].numberInChain = 1;
                        // Only the Contagious branch sets this flag. SelectGem clears it at the
                        // start of each accepted swap, so it reports whether a contagious gem was
                        // consumed during the current move.
                        destroyedContagious = true;
                    }

                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y + 1].typeOfGem.GemType == GemTypeEnum.MagicBreaker)
                {
                    // MagicBreaker is consumed exactly like Contagious, except that
                    // destroyedContagious is not touched.
                    if (!mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x, (int)pozition.y + 1]);
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].moving = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].chainSuccessful = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked = true;

                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y + 1].typeOfGem.GemType == GemTypeEnum.ResourcesDrop)
                {
                    // ResourcesDrop neighbours are queued with the same four flags and have no
                    // extra effect in this method.
                    if (!mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x, (int)pozition.y + 1]);
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].moving = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].chainSuccessful = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked = true;

                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y + 1].typeOfGem.GemType == GemTypeEnum.Key)
                {
                    // Key neighbours take the same path as the other consumable types.
                    if (!mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x, (int)pozition.y + 1]);
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].moving = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].chainSuccessful = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked = true;

                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y + 1].typeOfGem.GemType == GemTypeEnum.MedKit)
                {
                    // MedKit neighbours are also queued with numberInChain set to 1.
                    if (!mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x, (int)pozition.y + 1]);
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].moving = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].chainSuccessful = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked = true;

                        mainMatrix[(int)pozition.x, (int)pozition.y + 1].numberInChain = 1;
                    }

                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y + 1].typeOfGem.GemType == GemTypeEnum.Jumper)
                {
                    // Jumpers need two hits. When jumperStun is false, the jumper is only stunned
                    // and alreadyChecked is left unset, so a later notification can reach it
                    // again. Only when jumperStun is true is it queued like the other consumables.
                    if (!mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked)
                    {
                        // This method reads jumperStun here but never writes it; it writes
                        // imobializeStune in the stun branch instead.
                        if (!mainMatrix[(int)pozition.x, (int)pozition.y + 1].jumperStun)
                        {
                            //nesto za animacije
                            mainMatrix[(int)pozition.x, (int)pozition.y + 1].imobializeStune = true;
                            // Relies on the gem prefab layout: the first child carries the
                            // Animation, and its first grandchild chain ends in the
                            // SpriteRenderer. Reordering those children breaks both lookups.
                            mainMatrix[(int)pozition.x, (int)pozition.y + 1].transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = jumperStunned;
                            // Swaps in the jumperStunned sprite and plays the clip named
                            // "JumperStunned"; the clip name must match one on that Animation
                            // component.
                            mainMatrix[(int)pozition.x, (int)pozition.y + 1].transform.GetChild(0).GetComponent<Animation>().Play("JumperStunned");
                        }
                        else
                        {
                            movingGems.Add(mainMatrix[(int)pozition.x, (int)pozition.y + 1]);
                            mainMatrix[(int)pozition.x, (int)pozition.y + 1].moving = true;
                            mainMatrix[(int)pozition.x, (int)pozition.y + 1].chainSuccessful = true;
                            mainMatrix[(int)pozition.x, (int)pozition.y + 1].alreadyChecked = true;

                            mainMatrix[(int)pozition.x, (int)pozition.y + 1].numberInChain = 1;
                        }
                    }
                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y + 1].typeOfGem.GemType == GemTypeEnum.SaveThings)
                {
                    // Unlike the other branches, item protection is broken with no alreadyChecked
                    // guard. Every cleared neighbour in a pass calls BreakItemProtection again.
                    mainMatrix[(int)pozition.x, (int)pozition.y + 1].BreakItemProtection();
                }

            }

            // Same handling for the cell below. The >= 0 test keeps a row-0 position from indexing
            // row -1.
            if (pozition.y - 1 >= 0 && mainMatrix[(int)pozition.x, (int)pozition.y - 1] != null && !mainMatrix[(int)pozition.x, (int)pozition.y - 1].markedForDestroy)
            {
                // Stone handling is the same as above: break it once while not yet checked.
                if (mainMatrix[(int)pozition.x, (int)pozition.y - 1].typeOfGem.IsStone() && !mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked)
                {
                    mainMatrix[(int)pozition.x, (int)pozition.y - 1].BreakStone();
                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y - 1].typeOfGem.GemType == GemTypeEnum.Contagious)
                {
                    if (!mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x, (int)pozition.y - 1]);
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].moving = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].chainSuccessful = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked = true;

                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].numberInChain = 1;
                        // Any of the four directions can set this flag; it is never cleared inside
                        // this method.
                        destroyedContagious = true;
                    }
                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y - 1].typeOfGem.GemType == GemTypeEnum.MagicBreaker)
                {
                    if (!mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x, (int)pozition.y - 1]);
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].moving = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].chainSuccessful = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked = true;

                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y - 1].typeOfGem.GemType == GemTypeEnum.ResourcesDrop)
                {
                    if (!mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x, (int)pozition.y - 1]);
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].moving = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].chainSuccessful = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked = true;

                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y - 1].typeOfGem.GemType == GemTypeEnum.Key)
                {
                    if (!mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x, (int)pozition.y - 1]);
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].moving = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].chainSuccessful = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked = true;

                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y - 1].typeOfGem.GemType == GemTypeEnum.MedKit)
                {
                    if (!mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x, (int)pozition.y - 1]);
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].moving = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].chainSuccessful = true;
                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked = true;

                        mainMatrix[(int)pozition.x, (int)pozition.y - 1].numberInChain = 1;
                    }

                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y - 1].typeOfGem.GemType == GemTypeEnum.Jumper)
                {
                    if (!mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked)
                    {
                        // Same two-step jumper rule as for the upper neighbour.
                        if (!mainMatrix[(int)pozition.x, (int)pozition.y - 1].jumperStun)
                        {
                            //nesto za animacije
                            mainMatrix[(int)pozition.x, (int)pozition.y - 1].imobializeStune = true;
                            // Depends on the same prefab child layout as the upper-neighbour
                            // branch.
                            mainMatrix[(int)pozition.x, (int)pozition.y - 1].transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = jumperStunned;
                            mainMatrix[(int)pozition.x, (int)pozition.y - 1].transform.GetChild(0).GetComponent<Animation>().Play("JumperStunned");
                        }
                        else
                        {
                            movingGems.Add(mainMatrix[(int)pozition.x, (int)pozition.y - 1]);
                            mainMatrix[(int)pozition.x, (int)pozition.y - 1].moving = true;
                            mainMatrix[(int)pozition.x, (int)pozition.y - 1].chainSuccessful = true;
                            mainMatrix[(int)pozition.x, (int)pozition.y - 1].alreadyChecked = true;

                            mainMatrix[(int)pozition.x, (int)pozition.y - 1].numberInChain = 1;
                        }
                    }
                }
                else if (mainMatrix[(int)pozition.x, (int)pozition.y - 1].typeOfGem.GemType == GemTypeEnum.SaveThings)
                {
                    // Called on every notification that reaches this SaveThings gem, with no check
                    // of alreadyChecked.
                    mainMatrix[(int)pozition.x, (int)pozition.y - 1].BreakItemProtection();
                }
            }

            // Right neighbour. The first matrix index is compared against numberOfColumns, so x is
            // the column.
            if (pozition.x + 1 < numberOfColumns && mainMatrix[(int)pozition.x + 1, (int)pozition.y] != null && !mainMatrix[(int)pozition.x + 1, (int)pozition.y].markedForDestroy)
            {
                if (mainMatrix[(int)pozition.x + 1, (int)pozition.y].typeOfGem.IsStone() && !mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked)
                {
                    // A right-hand stone is broken only if it is not yet checked, like the other
                    // directions.
                    mainMatrix[(int)pozition.x + 1, (int)pozition.y].BreakStone();
                }
                else if (mainMatrix[(int)pozition.x + 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.Contagious)
                {
                    if (!mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x + 1, (int)pozition.y]);
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].moving = true;
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].chainSuccessful = true;
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked = true;

                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].numberInChain = 1;
                        // Contagious on the right marks the move as having consumed a contagious
                        // gem.
                        destroyedContagious = true;
                    }
                }
                else if (mainMatrix[(int)pozition.x + 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.MagicBreaker)
                {
                    if (!mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x + 1, (int)pozition.y]);
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].moving = true;
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].chainSuccessful = true;
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked = true;

                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x + 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.ResourcesDrop)
                {
                    if (!mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x + 1, (int)pozition.y]);
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].moving = true;
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].chainSuccessful = true;
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked = true;

                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x + 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.Key)
                {
                    if (!mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x + 1, (int)pozition.y]);
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].moving = true;
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].chainSuccessful = true;
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked = true;

                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x + 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.MedKit)
                {
                    if (!mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x + 1, (int)pozition.y]);
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].moving = true;
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].chainSuccessful = true;
                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked = true;

                        mainMatrix[(int)pozition.x + 1, (int)pozition.y].numberInChain = 1;
                    }

                }
                else if (mainMatrix[(int)pozition.x + 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.Jumper)
                {
                    if (!mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked)
                    {
                        // A jumper on the right is stunned first and consumed only once jumperStun
                        // is true.
                        if (!mainMatrix[(int)pozition.x + 1, (int)pozition.y].jumperStun)
                        {
                            //nesto za animacije
                            mainMatrix[(int)pozition.x + 1, (int)pozition.y].imobializeStune = true;
                            mainMatrix[(int)pozition.x + 1, (int)pozition.y].transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = jumperStunned;
                            mainMatrix[(int)pozition.x + 1, (int)pozition.y].transform.GetChild(0).GetComponent<Animation>().Play("JumperStunned");
                        }
                        else
                        {
                            movingGems.Add(mainMatrix[(int)pozition.x + 1, (int)pozition.y]);
                            mainMatrix[(int)pozition.x + 1, (int)pozition.y].moving = true;
                            mainMatrix[(int)pozition.x + 1, (int)pozition.y].chainSuccessful = true;
                            mainMatrix[(int)pozition.x + 1, (int)pozition.y].alreadyChecked = true;

                            mainMatrix[(int)pozition.x + 1, (int)pozition.y].numberInChain = 1;
                        }
                    }
                }
                else if (mainMatrix[(int)pozition.x + 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.SaveThings)
                {
                    mainMatrix[(int)pozition.x + 1, (int)pozition.y].BreakItemProtection();
                }
            }

            // Left neighbour, the last of the four. A gem reached earlier in the same call is
            // already alreadyChecked and is not queued again.
            if (pozition.x - 1 >= 0 && mainMatrix[(int)pozition.x - 1, (int)pozition.y] != null && !mainMatrix[(int)pozition.x - 1, (int)pozition.y].markedForDestroy)
            {
                if (mainMatrix[(int)pozition.x - 1, (int)pozition.y].typeOfGem.IsStone() && !mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked)
                {
                    // Breaks a left-hand stone under the same rule as the other directions.
                    mainMatrix[(int)pozition.x - 1, (int)pozition.y].BreakStone();
                }
                else if (mainMatrix[(int)pozition.x - 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.Contagious)
                {
                    if (!mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x - 1, (int)pozition.y]);
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].moving = true;
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].chainSuccessful = true;
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked = true; ;

                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].numberInChain = 1;
                        // Same flag as the other directions; one contagious hit anywhere around
                        // the cell is enough to set it.
                        destroyedContagious = true;
                    }
                }
                else if (mainMatrix[(int)pozition.x - 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.MagicBreaker)
                {
                    if (!mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x - 1, (int)pozition.y]);
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].moving = true;
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].chainSuccessful = true;
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked = true;

                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x - 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.ResourcesDrop)
                {
                    if (!mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x - 1, (int)pozition.y]);
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].moving = true;
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].chainSuccessful = true;
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked = true;

                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x - 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.Key)
                {
                    if (!mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x - 1, (int)pozition.y]);
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].moving = true;
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].chainSuccessful = true;
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked = true;

                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x - 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.MedKit)
                {
                    if (!mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked)
                    {
                        movingGems.Add(mainMatrix[(int)pozition.x - 1, (int)pozition.y]);
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].moving = true;
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].chainSuccessful = true;
                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked = true;

                        mainMatrix[(int)pozition.x - 1, (int)pozition.y].numberInChain = 1;
                    }
                }
                else if (mainMatrix[(int)pozition.x - 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.Jumper)
                {
                    if (!mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked)
                    {
                        // Same two-step jumper handling on the left.
                        if (!mainMatrix[(int)pozition.x - 1, (int)pozition.y].jumperStun)
                        {
                            //nesto za animacije
                            mainMatrix[(int)pozition.x - 1, (int)pozition.y].imobializeStune = true;
                            mainMatrix[(int)pozition.x - 1, (int)pozition.y].transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = jumperStunned;
                            mainMatrix[(int)pozition.x - 1, (int)pozition.y].transform.GetChild(0).GetComponent<Animation>().Play("JumperStunned");
                        }
                        else
                        {
                            movingGems.Add(mainMatrix[(int)pozition.x - 1, (int)pozition.y]);
                            mainMatrix[(int)pozition.x - 1, (int)pozition.y].moving = true;
                            mainMatrix[(int)pozition.x - 1, (int)pozition.y].chainSuccessful = true;
                            mainMatrix[(int)pozition.x - 1, (int)pozition.y].alreadyChecked = true;

                            mainMatrix[(int)pozition.x - 1, (int)pozition.y].numberInChain = 1;
                        }
                    }
                }
                else if (mainMatrix[(int)pozition.x - 1, (int)pozition.y].typeOfGem.GemType == GemTypeEnum.SaveThings)
                {
                    // The left SaveThings neighbour loses protection on every call that reaches
                    // it.
                    mainMatrix[(int)pozition.x - 1, (int)pozition.y].BreakItemProtection();
                }
            }
        }

        /// <summary>
        /// Returns true when the level type includes either DigTime or DigTurns, and false
        /// otherwise.
        /// </summary>
        bool IsDigMission()
        {
            if (LevelTypeContains(GameTypes.DigTime) || LevelTypeContains(GameTypes.DigTurns))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the tapped gem becomes the current selection, either as a first
        /// pick or as a non-adjacent re-pick. Every swap attempt returns false, whether accepted or
        /// rejected, and so does any rejected tap. A second-phase call depends on selectedGem set
        /// by earlier calls; (-1, -1) means nothing is selected.
        /// </summary>
        public bool SelectGem(Vector2 selekcija, bool isStart)
        {
            // Reset on every call, including taps that are then rejected.
            tableFillWithoutMove = 0;

            if (isStart)
            {
                // (-1, -1) is the "no cell" sentinel. Passing it clears the selection without
                // touching the matrix.
                if (selekcija == Vector2.one * -1)
                {
                    selectedGem = new Vector2(-1, -1);
                    return false;
                }
                else if (mainMatrix[(int)selekcija.x, (int)selekcija.y] == null)
                {
                    // An empty cell cannot be picked, and the existing selection is left
                    // unchanged.
                    return false;
                }
                else if (mainMatrix[(int)selekcija.x, (int)selekcija.y].markedForDestroy)
                {
                    return false;
                }
                else if (mainMatrix[(int)selekcija.x, (int)selekcija.y].typeOfGem.GemType != GemTypeEnum.FrozenKillerBomb && mainMatrix[(int)selekcija.x, (int)selekcija.y].typeOfGem.GemType != GemTypeEnum.Frozen && !mainMatrix[(int)selekcija.x, (int)selekcija.y].typeOfGem.IsLikeStone() && mainMatrix[(int)selekcija.x, (int)selekcija.y].typeOfGem.GemType != GemTypeEnum.Contagious)
                {
                    selectedGem = selekcija;
                    return true;
                }
                return false;
            }

            // This phase indexes selekcija directly with no sentinel or bounds test, so the caller
            // must pass a cell inside the matrix.
            GemScript selectedGem2 = mainMatrix[(int)selekcija.x, (int)selekcija.y];

            if (selectedGem2 == null)
            {
                // An empty target cancels the selection instead of keeping the first gem picked.
                this.selectedGem = new Vector2(-1, -1);
                return false;
            }
            else if (selectedGem2.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb || selectedGem2.typeOfGem.GemType == GemTypeEnum.Frozen || selectedGem2.typeOfGem.IsLikeStone() || selectedGem2.typeOfGem.GemType == GemTypeEnum.Contagious)
            {
                // An unmovable target also cancels the selection.
                this.selectedGem = new Vector2(-1, -1);
                return false;
            }

            // A distance greater than 1 means the cells are not orthogonally adjacent. For
            // example, (2, 3) to (3, 4) is about 1.41, so a diagonal tap becomes a new selection,
            // while (2, 3) to (3, 3) is exactly 1 and goes on to CheckChain. With nothing
            // selected, the distance from (-1, -1) to any cell is at least 1.41, so the tap
            // becomes the first pick.
            if (Vector2.Distance(this.selectedGem, selekcija) > 1)
            {
                selectedGem2.Select(false);
                this.selectedGem = selekcija;
                return true;
            }
            // CheckChain receives the new cell first and the previously selected cell second. It
            // decides whether the swap is kept or bounced back.
            if (CheckChain(selekcija, this.selectedGem))
            {
                // A pending oneMove is consumed by this accepted swap and turned into skipOnce.
                if (oneMove)
                {
                    oneMove = false;
                    skipOnce = true;
                }
                if (EndOfMove != null)
                {
                    // Subscribers are notified with two null arguments; the null check avoids
                    // invoking an event that has no handlers.
                    EndOfMove(null, null);
                }
                CheckMake();

                // Per-move flags are reset here, so every accepted swap starts with rocket, attack
                // and contagion state cleared.
                rocketEndMove = false;
                attackOnce = false;

                setRocket = true;

                // When the shuffle holder is visible, each accepted swap restores its active
                // colour, collider and text, making shuffle usable again. shuffleInThisMove is
                // then cleared.
                if (HolderShuffle.activeSelf)
                {
                    HolderShuffle.transform.GetChild(0).SpriteRenderer().color = activePowerColor;
                    HolderShuffle.transform.GetChild(0).GetComponent<Collider>().enabled = true;
                    shufflePowerText.SetActive(true);
                }
                shuffleInThisMove = false;
                destroyedContagious = false;

                infectOnlyOne = false;

                // Moves are spent only on turn-based levels that are not battle levels. Example:
                // with movesRemaining at 5, an accepted swap leaves 4 and updates movesText.
                if (IsTurnMission() && !IsBattleLevel(false))
                {
                    movesRemaining--;
                    movesText.text = movesRemaining.ToString();
                }

                // Both cells are copied before selectedGem is reset further down, so later chain
                // checks still know which two cells were swapped.
                objectToCheck1 = new Vector2(selectedGem.x, selectedGem.y);
                objectToCheck2 = new Vector2(selekcija.x, selekcija.y);

                GemScript temp;

                Vector2 mTemp = new Vector2(0, 0);

                temp = mainMatrix[(int)this.selectedGem.x, (int)this.selectedGem.y];

                // Clearing Path makes both gems move directly to targetPlaceInMatrix at
                // switchSpeed, rather than following a waypoint list as in the rejected branch.
                temp.Path = null;
                selectedGem2.Path = null;

                temp.targetPlaceInMatrix = selekcija;
                temp.moving = true;
                temp.speed = switchSpeed;

                selectedGem2.targetPlaceInMatrix = this.selectedGem;
                selectedGem2.moving = true;
                selectedGem2.speed = switchSpeed;

                // mTemp is the unit step from the first cell to the second. Example: from (2, 3)
                // to (2, 4) it becomes (0, 1), so the first gem moves along (0, 1) and the tapped
                // gem along (0, -1).
                if (selekcija.x > this.selectedGem.x)
                {
                    mTemp.x = 1;
                }
                else if (selekcija.x < this.selectedGem.x)
                {
                    mTemp.x = -1;
                }

                if (selekcija.y > this.selectedGem.y)
                {
                    mTemp.y = 1;
                }
                else if (selekcija.y < this.selectedGem.y)
                {
                    mTemp.y = -1;
                }

                selectedGem2.moveDirection = -mTemp;
                temp.moveDirection = mTemp;

                // The matrix is swapped at once, before the gems finish animating. From here on,
                // mainMatrix already reflects the post-swap layout.
                mainMatrix[(int)this.selectedGem.x, (int)this.selectedGem.y] = selectedGem2;
                mainMatrix[(int)selekcija.x, (int)selekcija.y] = temp;

                // Reads the entries back after the swap, so selectedGem2 is queued first (now at
                // the old selection) and temp second.
                movingGems.Add(mainMatrix[(int)this.selectedGem.x, (int)this.selectedGem.y]);
                movingGems.Add(mainMatrix[(int)selekcija.x, (int)selekcija.y]);

                temp.Select(false);

                // The selection is cleared so the next tap starts a new move.
                this.selectedGem = new Vector2(-1, -1);

                // Input is blocked for the swap. Unlike the rejected branch, this path schedules
                // no AllowNextMove.
                allowMove = false;

                // Signals that chain resolution should run for the swapped pair.
                activateChain = true;
            }
            else
            {
                //ZVUK UKOLIKO POTEZ NIJE OK
                if (SoundManager.SoundOn)
                {
                    // The wrong-move sound plays only when sound is enabled.
                    soundReplaceWrong.PlayOneShot(soundReplaceWrong.clip);
                }

                // With oneMove pending, allowMove keeps its value; otherwise input is blocked
                // until AllowNextMove runs.
                if (!oneMove)
                {
                    allowMove = false;
                }
                
                // The rejected swap leaves mainMatrix untouched. Only the visual movement is
                // played.
                Vector2 mTemp = new Vector2(0, 0);

                GemScript temp;
                temp = mainMatrix[(int)this.selectedGem.x, (int)this.selectedGem.y];

                // Re-reads the target cell; it is the same gem fetched at the top of this phase.
                selectedGem2 = mainMatrix[(int)selekcija.x, (int)selekcija.y];

                temp.Select(false);
                selectedGem2.Select(false);

                temp.speed = switchSpeed;
                selectedGem2.speed = switchSpeed;

                selectedGem2.moving = true;
                // chainSuccessful false lets the movement code treat these gems as a failed swap,
                // not part of a chain.
                selectedGem2.chainSuccessful = false;
                // The two-point Path sends each gem to the other gem's placeInMatrix and then back
                // to its own cell, giving a there-and-back bounce. Example: gems at (2, 3) and (2,
                // 4) each visit the other cell and return home.
                selectedGem2.Path = new Vector2[2];
                selectedGem2.Path[0] = new Vector2(temp.placeInMatrix.x, temp.placeInMatrix.y);
                selectedGem2.Path[1] = new Vector2(selectedGem2.placeInMatrix.x, selectedGem2.placeInMatrix.y);

                temp.moving = true;
                temp.chainSuccessful = false;
                temp.Path = new Vector2[2];
                temp.Path[0] = new Vector2(selectedGem2.placeInMatrix.x, selectedGem2.placeInMatrix.y);
                temp.Path[1] = new Vector2(temp.placeInMatrix.x, temp.placeInMatrix.y);

                // Same direction calculation as the accepted branch; it only sets moveDirection
                // for the bounce.
                if (selekcija.x > this.selectedGem.x)
                {
                    mTemp.x = 1;
                }
                else if (selekcija.x < this.selectedGem.x)
                {
                    mTemp.x = -1;
                }

                if (selekcija.y > this.selectedGem.y)
                {
                    mTemp.y = 1;
                }
                else if (selekcija.y < this.selectedGem.y)
                {
                    mTemp.y = -1;
                }

                selectedGem2.moveDirection = -mTemp;
                temp.moveDirection = mTemp;


                // Queued in the opposite order from the accepted branch: target first, then the
                // first gem.
                movingGems.Add(selectedGem2);
                movingGems.Add(temp);

                // The selection is cleared after a failed swap, so the player must pick again.
                this.selectedGem = new Vector2(-1, -1);

                // AllowNextMove is called after fallingSpeed * 0.08 seconds; for example, a
                // fallingSpeed of 10 gives 0.8 s. Invoke finds the method by name at run time, so
                // renaming AllowNextMove would not be caught by the compiler.
                Invoke("AllowNextMove", fallingSpeed * 0.08f);
            }
            // Reached after both accepted and rejected swaps, so a false return does not by itself
            // mean the move failed.
            return false;
        }
    }
}
