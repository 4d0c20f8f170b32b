/*
 * Updates level goals when a gem is cleared during play. CollectStuff checks the gem against the
 * goal arrays of the active collect, rocket and balance level types and decrements every matching
 * entry along with its running total. It also detaches the gem's first child so that
 * CollectGemAnimation can fly that sprite to a fixed point. After counting, it redraws each active
 * type's progress bars and labels, fires the rocket totem when a special gem matched, and calls
 * CheckWin once a remaining total reaches zero. The goal arrays and the three totals are shared
 * with the rest of the partial class, and endOfGame gates all of it.
 */
using UnityEngine.EventSystems;
using UnityEngine.Assertions;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI ;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace MyNamespace
{
    public partial class InGameManager : MonoBehaviour
    {
        /// <summary>
        /// Called with one cleared gem. It makes three passes: goal counting, then the progress
        /// display, then the win check. The display pass reads the counters the first pass just
        /// changed, so the passes must stay in this order.
        /// </summary>
        public void CollectStuff(GemScript gem)
        {
            // Once endOfGame is set, cleared gems no longer change goals, the display or the
            // countdown.
            if(!endOfGame)
            {
                // Set only by a special-type match. It is read later only by the rocket display,
                // which uses it to decide whether the totem fires.
                bool BigExplosionCount = false;

                Transform trans;
                // A level can hold several game types at once, so each family is tested on its own
                // rather than with else-if.
                if(LevelTypeContains(GameTypes.CollectTurns) || LevelTypeContains(GameTypes.CollectTime))
                {
                    // The loop has no break. If two entries accept the same gem, each one is
                    // decremented for that single gem.
                    for(int i = 0; i < collectCandyRegular.Length; ++i)
                    {
                        // Entries already at zero are skipped, so a finished goal never goes
                        // negative from this method.
                        if(collectCandyRegular[i].number > 0 )
                        {
                            // Obican entries match on gem color. Every other tip matches on gem
                            // type in the else branch below.
                            if(collectCandyRegular[i].tip == CandyForCollecting.Type.Obican)
                            {
                                if(collectCandyRegular[i].boja == gem.typeOfGem.GemColor)
                                {
                                    // A gem with no child still counts toward the goal; it just
                                    // gets no flying sprite.
                                    if(gem.transform.childCount > 0)
                                    {
                                        trans = gem.transform.GetChild(0);
                                        // Destroy is deferred to the end of the frame. The child
                                        // is unparented a few lines later in the same frame, so it
                                        // survives while the gem object goes away.
                                        Destroy(gem.gameObject);
                                        trans.GetComponent<Animation>().Stop();

                                        // Sorting order 2 and unit scale set how the detached
                                        // sprite is drawn and sized while it flies. The gem's own
                                        // Animation is stopped first so that it no longer drives
                                        // the sprite.
                                        trans.gameObject.SpriteRenderer().sortingOrder = 2;
                                        trans.localScale = Vector3.one;

                                        trans.parent = null;
                                        // Started by string name, so the sprite runs on its own
                                        // coroutine and this method returns at once.
                                        StartCoroutine("CollectGemAnimation", trans);
                                    }
                                    // Each match lowers both the entry's count and the family
                                    // total. For example, an entry at 3 with a total of 10 becomes
                                    // 2 and 9.
                                    collectCandyRegular[i].number -= 1;
                                    totalRemaining--;

                                    // The player-character cheer animation and particle burst play
                                    // on every match, not only on the random one below.
                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    // Random.Range with ints excludes 100, so values 71 to 99
                                    // pass, which is 29 out of 100, or a 29% chance. oneYeahInTurn
                                    // allows at most one "Yeah" trigger until something clears it,
                                    // and EnableYeah is scheduled two seconds later.
                                    if(UnityEngine.Random.Range(0, 100) > 70 && !oneYeahInTurn)
                                    {
                                        oneYeahInTurn = true;
                                        Invoke("EnableYeah", 2f);
                                        
                                        playerChar.Animator().SetTrigger("Yeah");
                                    }

                                }
                            }else{
                                // Special goals match by name. The tip enum's text must contain
                                // the gem type's enum text, so the enum names on both sides must
                                // stay aligned.
                                if(collectCandyRegular[i].tip.ToString().Contains(gem.typeOfGem.GemType.ToString()))
                                {
                                    // Bomb gems still count toward the goal, but their child
                                    // sprite is not sent flying.
                                    if(gem.typeOfGem.gemType != GemTypeEnum.Bomb)
                                    {
                                        // Unlike the color branch, the gem object is not destroyed
                                        // here; only its first child is detached and animated.
                                        if(gem.transform.childCount > 0)
                                        {
                                            trans = gem.transform.GetChild(0);
                                            trans.parent = null;
                                            trans.GetComponent<Animation>().Stop();
                                            trans.gameObject.SpriteRenderer().sortingOrder = 2;
                                            trans.localScale = Vector3.one;
                                            trans.parent = null;
                                            StartCoroutine("CollectGemAnimation", trans);
                                        }
                                    }
                                    // Flags that a special gem matched, which later fires the
                                    // rocket totem when a rocket level type is active.
                                    BigExplosionCount = true;
                                    collectCandyRegular[i].number -= 1;
                                    totalRemaining--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if(UnityEngine.Random.Range(0, 100) > 70 && !oneYeahInTurn)
                                    {
                                        oneYeahInTurn = true;
                                        Invoke("EnableYeah", 2f);
                                        playerChar.Animator().SetTrigger("Yeah");
                                    }
                            }
                        }
                        }
                    }
                }


                // Same matching as the collect block, but against collectCandyRocket, and matches
                // lower totalRemainingRocket instead.
                if(LevelTypeContains(GameTypes.RocketTime) || LevelTypeContains(GameTypes.RocketTurns))
                {
                    for(int i = 0; i < collectCandyRocket.Length; ++i)
                    {
                        // Finished rocket entries are skipped, the same as in the collect loop.
                        if(collectCandyRocket[i].number > 0 )
                        {
                            if(collectCandyRocket[i].tip == CandyForCollecting.Type.Obican)
                            {
                                if(collectCandyRocket[i].boja == gem.typeOfGem.GemColor)
                                {
                                    if(gem.transform.childCount > 0)
                                    {
                                        trans = gem.transform.GetChild(0);
                                        Destroy(gem.gameObject);
                                        trans.GetComponent<Animation>().Stop();

                                        trans.gameObject.SpriteRenderer().sortingOrder = 2;
                                        trans.localScale = Vector3.one;

                                        trans.parent = null;
                                        StartCoroutine("CollectGemAnimation", trans);
                                    }
                                    // Only totalRemainingRocket changes here. The win check tests
                                    // this total separately from totalRemaining.
                                    collectCandyRocket[i].number -= 1;
                                    totalRemainingRocket--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if(UnityEngine.Random.Range(0, 100) > 70 && !oneYeahInTurn)
                                    {
                                        oneYeahInTurn = true;
                                        Invoke("EnableYeah", 2f);
                                        
                                        playerChar.Animator().SetTrigger("Yeah");
                                    }

                                }
                            }else{
                                if(collectCandyRocket[i].tip.ToString().Contains(gem.typeOfGem.GemType.ToString()))
                                {
                                    if(gem.typeOfGem.gemType != GemTypeEnum.Bomb)
                                    {
                                        if(gem.transform.childCount > 0)
                                        {
                                            trans = gem.transform.GetChild(0);
                                            trans.parent = null;
                                            trans.GetComponent<Animation>().Stop();
                                            trans.gameObject.SpriteRenderer().sortingOrder = 2;
                                            trans.localScale = Vector3.one;
                                            trans.parent = null;
                                            StartCoroutine("CollectGemAnimation", trans);
                                        }
                                    }
                                    // Any special match sets the flag, so a rocket level with a
                                    // matching special tip always fires the totem for that gem.
                                    BigExplosionCount = true;
                                    collectCandyRocket[i].number -= 1;
                                    totalRemainingRocket--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if(UnityEngine.Random.Range(0, 100) > 70 && !oneYeahInTurn)
                                    {
                                        oneYeahInTurn = true;
                                        Invoke("EnableYeah", 2f);
                                        playerChar.Animator().SetTrigger("Yeah");
                                    }
                            }
                        }
                        }
                    }
                }


                // Balance levels keep two goal arrays, collectCandy1 and collectCandy2, and both
                // lower the one shared totalRemainingBalance.
                if(LevelTypeContains(GameTypes.BalanceTime) || LevelTypeContains(GameTypes.BalanceTurns))
                {
                    // First balance side. Its matching is the same as the collect loop.
                    for(int i = 0; i < collectCandy1.Length; ++i)
                    {

                        if(collectCandy1[i].number > 0 )
                        {
                            if(collectCandy1[i].tip == CandyForCollecting.Type.Obican)
                            {
                                if(collectCandy1[i].boja == gem.typeOfGem.GemColor)
                                {
                                    if(gem.transform.childCount > 0)
                                    {
                                        trans = gem.transform.GetChild(0);
                                        Destroy(gem.gameObject);
                                        trans.GetComponent<Animation>().Stop();

                                        trans.gameObject.SpriteRenderer().sortingOrder = 2;
                                        trans.localScale = Vector3.one;

                                        trans.parent = null;
                                        StartCoroutine("CollectGemAnimation", trans);
                                    }
                                    collectCandy1[i].number -= 1;
                                    // Both balance sides feed this one total, so the balance goal
                                    // is met only when the combined count reaches zero.
                                    totalRemainingBalance--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if(UnityEngine.Random.Range(0, 100) > 70 && !oneYeahInTurn)
                                    {
                                        oneYeahInTurn = true;
                                        Invoke("EnableYeah", 2f);
                                        
                                        playerChar.Animator().SetTrigger("Yeah");
                                    }

                                }
                            }else{
                                if(collectCandy1[i].tip.ToString().Contains(gem.typeOfGem.GemType.ToString()))
                                {
                                    if(gem.typeOfGem.gemType != GemTypeEnum.Bomb)
                                    {
                                        if(gem.transform.childCount > 0)
                                        {
                                            trans = gem.transform.GetChild(0);
                                            trans.parent = null;
                                            trans.GetComponent<Animation>().Stop();
                                            trans.gameObject.SpriteRenderer().sortingOrder = 2;
                                            trans.localScale = Vector3.one;
                                            trans.parent = null;
                                            StartCoroutine("CollectGemAnimation", trans);
                                        }
                                    }
                                    BigExplosionCount = true;
                                    collectCandy1[i].number -= 1;
                                    totalRemainingBalance--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if(UnityEngine.Random.Range(0, 100) > 70 && !oneYeahInTurn)
                                    {
                                        oneYeahInTurn = true;
                                        Invoke("EnableYeah", 2f);
                                        playerChar.Animator().SetTrigger("Yeah");
                                    }
                            }
                        }
                        }
                    }
                    // Second balance side. If the first side already detached child 0 from the
                    // same gem, a match here only animates a further child if one exists; the
                    // counters still drop.
                    for(int i = 0; i < collectCandy2.Length; ++i)
                    {

                        if(collectCandy2[i].number > 0 )
                        {
                            if(collectCandy2[i].tip == CandyForCollecting.Type.Obican)
                            {
                                if(collectCandy2[i].boja == gem.typeOfGem.GemColor)
                                {
                                    if(gem.transform.childCount > 0)
                                    {
                                        trans = gem.transform.GetChild(0);
                                        Destroy(gem.gameObject);
                                        trans.GetComponent<Animation>().Stop();

                                        trans.gameObject.SpriteRenderer().sortingOrder = 2;
                                        trans.localScale = Vector3.one;

                                        trans.parent = null;
                                        StartCoroutine("CollectGemAnimation", trans);
                                    }
                                    collectCandy2[i].number -= 1;
                                    totalRemainingBalance--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if(UnityEngine.Random.Range(0, 100) > 70 && !oneYeahInTurn)
                                    {
                                        oneYeahInTurn = true;
                                        Invoke("EnableYeah", 2f);
                                        
                                        playerChar.Animator().SetTrigger("Yeah");
                                    }

                                }
                            }else{
                                if(collectCandy2[i].tip.ToString().Contains(gem.typeOfGem.GemType.ToString()))
                                {
                                    if(gem.typeOfGem.gemType != GemTypeEnum.Bomb)
                                    {
                                        if(gem.transform.childCount > 0)
                                        {
                                            trans = gem.transform.GetChild(0);
                                            trans.parent = null;
                                            trans.GetComponent<Animation>().Stop();
                                            trans.gameObject.SpriteRenderer().sortingOrder = 2;
                                            trans.localScale = Vector3.one;
                                            trans.parent = null;
                                            StartCoroutine("CollectGemAnimation", trans);
                                        }
                                    }
                                    // In this special branch BigExplosionCount is left unchanged,
                                    // so it does not set the rocket flag.
                                    collectCandy2[i].number -= 1;
                                    totalRemainingBalance--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if(UnityEngine.Random.Range(0, 100) > 70 && !oneYeahInTurn)
                                    {
                                        oneYeahInTurn = true;
                                        Invoke("EnableYeah", 2f);
                                        playerChar.Animator().SetTrigger("Yeah");
                                    }
                            }
                        }
                        }
                    }
                }

                // The display pass for collect goals. Row i under collectInfo shows entry i of
                // collectCandyRegular, so the UI children must follow the array order.
                if(LevelTypeContains(GameTypes.CollectTime) || LevelTypeContains(GameTypes.CollectTurns))
                {
                    for(int i = 0; i < collectCandyRegular.Length; ++i)
                    {
                        // A finished entry, or one pushed below zero, shows a full bar and the
                        // done label instead of a count.
                        if(collectCandyRegular[i].number <= 0)
                        {
                            StartCoroutine(FillBar(collectInfo.transform.GetChild(i).GetChild(0).GetComponent<Image>(), 1));
                            collectInfo.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = LanguageManager.doneText;
                        }else{
                            // The label shows collected over start. For example, start 20 with 5
                            // left reads "15/20", and the bar fills toward 1 - 5/20 = 0.75.
                            collectInfo.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = (collectCandyRegular[i].startNumber - collectCandyRegular[i].number) + "/" + collectCandyRegular[i].startNumber ;
                            // FillBar only moves upward, and a new coroutine starts on each call.
                            // Several can therefore run on one image at once and raise it faster.
                            StartCoroutine(FillBar(collectInfo.transform.GetChild(i).GetChild(0).GetComponent<Image>(), 1 - (collectCandyRegular[i].number / (float)collectCandyRegular[i].startNumber)));
                        }
                    }
                    // Overall collect progress as a fraction. For example, 10 left of 40 gives
                    // scaleBy 0.75.
                    float scaleBy = 1 - (totalRemaining / (float) totalCollect);
                    // The y scale shrinks the level graphic to the progress fraction. Texture
                    // scale and an offset of 1 - scaleBy (0.25 in the example) then show the
                    // matching slice of its texture, so the image is cropped rather than squashed.
                    levelCollectHolder.transform.GetChild(0).GetChild(1).localScale = new Vector3(1, scaleBy, 1);
                    levelCollectHolder.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Renderer>().material.mainTextureScale = new Vector2(1,scaleBy);
                    levelCollectHolder.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0,1-scaleBy);

                }


                // The rocket display uses only entry 0 of collectCandyRocket, measured against
                // totalRocket. For example, totalRocket 12 with 4 left reads "8/12" and fills
                // toward 0.667.
                if(LevelTypeContains(GameTypes.RocketTime) || LevelTypeContains(GameTypes.RocketTurns))
                {
                    if(collectCandyRocket[0].number <= 0)
                    {
                        StartCoroutine(FillBar(rocketInfo.transform.GetChild(0).GetComponent<Image>(), 1));
                        rocketInfo.transform.GetChild(1).GetComponent<Text>().text = LanguageManager.doneText;
                    }else{
                        StartCoroutine(FillBar(rocketInfo.transform.GetChild(0).GetComponent<Image>(), 1 - (collectCandyRocket[0].number / (float)totalRocket)));
                        rocketInfo.transform.GetChild(1).GetComponent<Text>().text = (totalRocket - collectCandyRocket[0].number) + "/" + totalRocket;
                    }

                    // The totem only fires on a special-type match, never on a plain color match.
                    if(BigExplosionCount)
                        {
                            levelRocketHolder.transform.GetChild(0).GetComponent<Animation>().Play("TotemShoot");
                            // PlayQueued starts the idle clip once TotemShoot finishes, so the
                            // totem returns to idle on its own.
                            levelRocketHolder.transform.GetChild(0).GetComponent<Animation>().PlayQueued("LevelFloatIdle");
                            
                            // The projectile sprite index is the gem color's integer value plus
                            // 30. For example, a color whose value is 2 uses Sprites[32], so the
                            // array layout must keep that offset.
                            levelRocketHolder.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.SpriteRenderer().sprite = Sprites[(int)gem.typeOfGem.GemColor + 30];

                            levelRocketHolder.transform.GetChild(0).GetChild(1).Animator().SetTrigger("Fire");
                        }
                }
                 // Balance display for the first side. Rows sit under balanceInfo child 0, child
                 // 0, and index i must match collectCandy1. Here fillAmount is set directly, with
                 // no FillBar animation.
                 if(LevelTypeContains(GameTypes.BalanceTime) || LevelTypeContains(GameTypes.BalanceTurns))
                    {
                        for(int i = 0; i < collectCandy1.Length; ++i)
                        {
                            if(collectCandy1[i].number <= 0)
                            {
                                balanceInfo.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = LanguageManager.doneText;
                                balanceInfo.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 1;
                            }else{
                                balanceInfo.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text = (collectCandy1[i].startNumber - collectCandy1[i].number) + "/" + collectCandy1[i].startNumber ;
                                // The fill is the collected share. For example, start 8 with 2
                                // left gives 6/8 = 0.75, with the label "6/8".
                                balanceInfo.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = ((collectCandy1[i].startNumber - collectCandy1[i].number) / (float)collectCandy1[i].startNumber);

                            }
                        }
                    }
                    // Same layout for the second side, under balanceInfo child 0, child 1, indexed
                    // by collectCandy2.
                    if(LevelTypeContains(GameTypes.BalanceTime) || LevelTypeContains(GameTypes.BalanceTurns))
                    {
                        for(int i = 0; i < collectCandy2.Length; ++i)
                        {
                            if(collectCandy2[i].number <= 0)
                            {
                                balanceInfo.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(2).GetComponent<Text>().text = LanguageManager.doneText;
                                balanceInfo.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 1;
                            }else{
                                balanceInfo.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(2).GetComponent<Text>().text = (collectCandy2[i].startNumber - collectCandy2[i].number) + "/" + collectCandy2[i].startNumber ;
                                balanceInfo.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = ((collectCandy2[i].startNumber - collectCandy2[i].number) / (float)collectCandy2[i].startNumber);

                            }
                        }
                    }

                // The win check runs for any goal-based type, and all three totals are tested
                // whatever the active type is.
                if(LevelTypeContains(GameTypes.BalanceTime) || LevelTypeContains(GameTypes.BalanceTurns) || LevelTypeContains(GameTypes.RocketTime) || LevelTypeContains(GameTypes.RocketTurns) || LevelTypeContains(GameTypes.CollectTime) || LevelTypeContains(GameTypes.CollectTurns))
                
                {
                    // Each test rereads endOfGame. If CheckWin ends the game, the later tests in
                    // this block do nothing.
                    if(totalRemaining <= 0 && !endOfGame)
                    {
                        activateChain = true;
                        Debug.Log("AAAAAAAAAAA collectstufff");

                        // GameCountDown was started by name, so only a string StopCoroutine can
                        // halt it. Stopping it first keeps the timer from acting after the goal is
                        // met.
                        StopCoroutine("GameCountDown");
                        CheckWin();

                    }
                    if(totalRemainingRocket <= 0 && !endOfGame)
                    {
                        activateChain = true;
                        Debug.Log("AAAAAAAAAAA collectstufff");

                        StopCoroutine("GameCountDown");
                        CheckWin();
                    }
                    if(totalRemainingBalance <= 0 && !endOfGame)
                    {
                        Debug.Log("AAAAAAAAAAA collectstufff222222");

                        activateChain = true;
                        StopCoroutine("GameCountDown");
                        CheckWin();
                    }
                }
            }
        }

        /// <summary>
        /// Raises fillAmount by 0.01 each frame until it reaches toAmount. For example, going from
        /// 0.5 to 0.75 takes 25 frames. A target at or below the current fill returns at once, so
        /// this never empties a bar.
        /// </summary>
        IEnumerator FillBar(Image toFill, float toAmount)
        {
            while (toFill.fillAmount < toAmount) {
                toFill.fillAmount += 0.01f;
                yield return null;
            }

            yield return null;
        }



        /// <summary>
        /// Moves a detached gem sprite to a fixed world point, schedules AnimateCollectGem, and
        /// then destroys the sprite.
        /// </summary>
        IEnumerator CollectGemAnimation(Transform anim)
        {
            anim.localScale = Vector3.one;
            // The target is a fixed world position, so any change to the camera or UI layout has
            // to keep this point on the goal display.
            Vector3 pozicija = new Vector3(4, 13, 14);
            // MoveTowards returns the target exactly once the remaining distance is within one
            // step. The exact equality test therefore ends the loop on arrival.
            while(pozicija != anim.position)
            {
                // At 30 units per second, a sprite 15 units away arrives in about half a second,
                // whatever the frame rate.
                anim.position = Vector3.MoveTowards(anim.position, pozicija, 30 * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
            // AnimateCollectGem runs 0.535 seconds after arrival, on its own Invoke timer,
            // separate from this coroutine.
            Invoke("AnimateCollectGem",0.535f);
            while(anim.localScale == Vector3.zero)
            {
                anim.localScale -= Vector3.one * 0.1f;
                yield return new WaitForEndOfFrame();
            }
            // The sprite was unparented before this coroutine started, so destroying it removes
            // only the flown sprite and nothing on the board.
            Destroy(anim.gameObject);
        }
    }
}
