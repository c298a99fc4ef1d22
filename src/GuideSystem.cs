/*
 * Runs scripted tutorial guides. InitGuideData fills a static table of Guide objects, each an
 * ordered list of Step dialogues, and keeps only guides whose stored fresh step is still below a
 * per-guide threshold. Every event enters through GuideSystem.OnEvent, which feeds the guide at
 * the head of a queue, then finds other guides whose start condition, prerequisite and player
 * level now match and queues them by ascending priority. A Guide moves through its steps by index
 * and falls through steps that finish as soon as they are entered; a Step shows its dialog or
 * awards, drives or pauses an IUIWrapper, and reports progress to the server through user.php
 * requests whose callbacks send its finish condition back into OnEvent. When a guide finishes at
 * the queue head it is removed from the table, and IsGuideComplete reads that absence as
 * completion.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GuideSystem : Singleton<GuideSystem>
{
    /// <summary>
    /// Holds a guide condition together with the UI wrapper it concerns and a processed flag.
    /// </summary>
    public class Event
    {
        public GuideCondition condition;
        public IUIWrapper wrapper;
        public bool processed;
    }
    /// <summary>
    /// Outcome passed between Step, Guide and GuideSystem. None means nothing changed or the caller
    /// still waits. Active means something started and now waits for its finish event. Finish means
    /// it completed and the caller should move on.
    /// </summary>
    public enum Result
    {
        None,
        Active,
        Finish
    }
    //Step of a guide
    public class Step : Dialogue
    {
        /// <summary>
        /// One-based number assigned by the BuildGuide methods. It is compared with the guide's
        /// m_LogicFinish and with the stored fresh step. Some builders skip numbers, so it is not
        /// always the list index plus one.
        /// </summary>
        public int n32Step;    //step index
        /// <summary>
        /// Stop posts this value as LostPoint through EditLostPoint; -1 skips the request entirely.
        /// </summary>
        public int n32LastPoint = -1; //when step finish, send the number to server including the history
        /// <summary>
        /// Key into umengGuideEvents. When Stop finds no entry for this key it logs an error
        /// instead of sending an event.
        /// </summary>
        public int n32UmengLastPoint = -1;  //when step finish, send the number to Umeng, -1 not record
        /// <summary>
        /// When true, the first matching finish event does not stop the step. It posts FreshStep as
        /// guide id plus n32Step+1, and a later re-dispatched finish event stops the step only
        /// after the server has acknowledged.
        /// </summary>
        public bool bEditPoint;   //是否修改草稿指针
        /// <summary>
        /// Resource path handed to CreateDialogGuideBox. When null, Start enables control directly
        /// and Stop does not try to destroy a dialog.
        /// </summary>
        public string opDialog;    // operation dialog ui
        /// <summary>
        /// Lets Start hand the next entry of the parent's m_queUIControllList to the wrapper's
        /// Control, so each such step uses up one entry.
        /// </summary>
        public bool bControlUIWrapper; //whether this step can control ui wrapper with controller
        /// <summary>
        /// When set, Start shows the bonuses and returns early, skipping controlParam, the dialog
        /// and the immediate stop for a None finish condition. Closing the bonus display then
        /// finishes the step.
        /// </summary>
        public JsonData localAwards;//local awards for this step
        /// <summary>
        /// Start sends this to the wrapper's Control when it is non-empty and a wrapper is present,
        /// before any queued entry.
        /// </summary>
        public string controlParam;//control param when step start( provide play with different params )
        public string m_strTDTag;
        /// <summary>
        /// None lets Enter start the step as soon as the guide reaches it. Any other value makes
        /// the step wait in OnEvent until that event is dispatched.
        /// </summary>
        public GuideCondition startCondition;  //start condition of the step
        /// <summary>
        /// Defaults to Tap. None makes Start stop the step at once, so StepOver moves on to the
        /// next step in the same call.
        /// </summary>
        public GuideCondition finishCondition = GuideCondition.Tap; // finish condition;
        /// <summary>
        /// Wrapper received in Start and kept until Stop, so callbacks can re-dispatch the finish
        /// condition with it and Stop can resume it.
        /// </summary>
        private IUIWrapper uiWrapper;
        public bool bPauseUIonStart;
        public bool bResumeUIonFInish;
        /// <summary>
        /// Set in Start and cleared only by Stop. Enter and OnEvent read it right after Start to
        /// tell a step that stopped at once from one that is now waiting.
        /// </summary>
        private bool m_bActive;    // step active flag
        /// <summary>
        /// Set once the edit-point request succeeds, so the re-dispatched finish event takes the
        /// stopping branch instead of posting again.
        /// </summary>
        private bool m_bAwardReceived;//step award flag
        /// <summary>
        /// Owning guide; the step reads its id, its m_LogicFinish and m_StepMax, and its shared
        /// control queue.
        /// </summary>
        private Guide m_pobjParent;
        /// <summary>
        /// Assigned inside the CreateDialogGuideBox callback and cleared by Stop after the dialog
        /// is destroyed.
        /// </summary>
        private GameObject m_objDialog;
        /// <summary>
        /// Every builder passes the same guide it then adds the step to, so the parent and the
        /// containing list always match.
        /// </summary>
        public Step(Guide parent) { m_pobjParent = parent; }

        /// <summary>
        /// Guide.StepOver calls this when the guide reaches the step, passing the event that caused
        /// the advance. Example: a step with startCondition None and finishCondition None starts
        /// and stops inside Start, so Enter returns Finish and StepOver enters the next step at
        /// once.
        /// </summary>
        public Result Enter(GuideCondition condition, IUIWrapper wrapper)
        {
            // None accepts any condition, which is how most builder steps follow straight on from
            // the step before them.
            if (startCondition == GuideCondition.None || startCondition == condition)
            {
                Start(wrapper);
                // m_bActive is false here only if Start called Stop. That happens when
                // finishCondition is None and no localAwards are set.
                if (!m_bActive) return Result.Finish;
                return Result.Active;
            }
            else
            {
                // The step stays inactive, and Guide.OnEvent keeps routing events to it until its
                // start condition arrives.
                return Result.None;
            }
        }

        /// <summary>
        /// Handles an event for the guide's current step: an inactive step may start, and an active
        /// step may finish. Returning None keeps the guide on this step, including while a server
        /// request is pending; only Finish makes the guide advance.
        /// </summary>
        public Result OnEvent(GuideCondition condition, IUIWrapper wrapper)
        {
            if (!m_bActive)
            {
                // Reached only when Enter saw a different condition; the step starts once its own
                // start condition is dispatched.
                if (condition == startCondition)
                {
                    Start(wrapper);
                    if (!m_bActive) return Result.Finish;
                    return Result.Active;
                }
            }
            else
            {
                // While the step is active, any event other than its finish condition is ignored.
                if (condition == finishCondition)
                {
                    
                    // The step may stop without an award request in five cases: it is not an edit
                    // point; its award was already acknowledged; the stored fresh step is already
                    // past it; it is step 3 of guide "5" (which exempts that guide's own
                    // bEditPoint step); or GameClient's simulation flag is set. Example: guide "3"
                    // step 5 has bEditPoint. With a stored fresh step of 4 and no acknowledgement
                    // yet, every test fails and the request below is sent.
                    if (!bEditPoint || m_bAwardReceived || UserData.Instance.Info.GetFreshStep(m_pobjParent.m_strGuideID) > n32Step || (m_pobjParent.m_strGuideID == "5" && n32Step == 3) || GameClient.Instance.m_bGuideStepSimulate)
                    {
                        // At the guide's logic-finish step, the stored fresh step is pushed to
                        // m_StepMax before the step stops. Example: guide "2" has m_LogicFinish 16
                        // and m_StepMax 17, so finishing step 16 posts "2_17" while two steps
                        // still remain.
                        if (m_pobjParent.m_LogicFinish == n32Step && UserData.Instance.Info.GetFreshStep(m_pobjParent.m_strGuideID) < m_pobjParent.m_StepMax)
                        {
                            UISystem.Instance.ShowLoading();
                            WWWForm fresh = new WWWForm();
                            // The FreshStep value has the form guide id, underscore, step number,
                            // for example "1_18" for guide "1".
                            fresh.AddField("FreshStep", m_pobjParent.m_strGuideID + "_" + m_pobjParent.m_StepMax);
                            // On success, the local fresh step becomes m_StepMax and the finish
                            // condition is dispatched again; the GetFreshStep test above then
                            // fails, so the second pass stops the step. On failure, the step stays
                            // active and the next finish event retries.
                            HttpClient.Instance.Request("user.php?do=EditFresh", fresh, delegate(Response res){
                                UISystem.Instance.OnLoadOK();
                                if(!res.Success)
                                    return;
                                ChangeFreshStep(m_pobjParent.m_StepMax);
                                Singleton<GuideSystem>.Instance.OnEvent(finishCondition, uiWrapper);
                            });
                            // None keeps the guide on this step until the callback dispatches the
                            // finish condition again.
                            return Result.None;
                        }

                        // Stop runs before Finish is returned, so the dialog is gone and control
                        // is disabled before Guide.StepOver enters the next step.
                        Stop();
                        return Result.Finish;
                    }

                    // Edit-point path: the request posts the next step number, so guide "4" step 4
                    // sends "4_5". OnAckEditFreshForAward completes the exchange.
                    WWWForm editFresh = new WWWForm();                   
                    editFresh.AddField("FreshStep", m_pobjParent.m_strGuideID + "_" + (n32Step + 1));
                    HttpClient.Instance.Request("user.php?do=EditFresh", editFresh, new HttpClient.OnResponse(OnAckEditFreshForAward));
                    UISystem.Instance.ShowLoading();
                }
                
            }
            return Result.None;
        }
        /// <summary>
        /// Completes the edit-point exchange. On success it marks the award received, stores
        /// n32Step+1 locally, and queues any Cards and Runes from the response as UserCard_ and
        /// UserRune_ entries for later bControlUIWrapper steps. It then re-dispatches the finish
        /// condition so OnEvent takes its stopping branch. On failure nothing changes, and the step
        /// waits for another finish event.
        /// </summary>
        void OnAckEditFreshForAward(Response res)
        {
            // Dismisses the loading indicator shown when the request was sent, whether or not the
            // request succeeded.
            UISystem.Instance.OnLoadOK();
            if (!res.Success)
                return;
            m_bAwardReceived = true;
            ChangeFreshStep(n32Step + 1);
            if (res.Data != null)
            {
                if (res.Data.Contains("Cards"))
                {
                    // Ids are underscore-separated, one queue entry each; a Cards value of "7_8"
                    // would queue UserCard_7 and then UserCard_8.
                    string[] cards = res.Data["Cards"].ToString().Split('_');
                    for (int i = 0; i < cards.Length; i++)
                        m_pobjParent.m_queUIControllList.Enqueue("UserCard_" + cards[i]);
                }
                if (res.Data.Contains("Runes"))
                {
                    string[] runes = res.Data["Runes"].ToString().Split('_');
                    for (int i = 0; i < runes.Length; i++)
                        m_pobjParent.m_queUIControllList.Enqueue("UserRune_" + runes[i]);
                }
            }
            // Goes back through GuideSystem, so the guide queue, not this step alone, handles the
            // finish.
            Singleton<GuideSystem>.Instance.OnEvent(finishCondition, uiWrapper);
        }
        /// <summary>
        /// Activates the step and runs its entry actions in a fixed order. It first pauses the
        /// wrapper. It then either shows awards and returns, or sends controlParam, then a queued
        /// control entry, then requests the dialog. Finally it calls Stop when finishCondition is
        /// None.
        /// </summary>
        void Start(IUIWrapper wrapper)
        {
            m_bActive = true;
            uiWrapper = wrapper;
            // Stop resumes only when bResumeUIonFInish is set, so with that flag false the pause
            // outlasts this step.
            if (bPauseUIonStart && uiWrapper != null)
                uiWrapper.Pause();

            // Every award step in the builders has opDialog null, so the bonus display takes the
            // dialog's place.
            if (localAwards != null)
            {
                bool receivePieceInGuide = false;
                // Local award entries are queued only when the control queue is empty. Entries
                // already there, such as UserCard_ ids from an edit-point acknowledgement, are
                // therefore not mixed with them.
                if (m_pobjParent.m_queUIControllList.Count == 0)
                {
                    receivePieceInGuide = true;
                }

                if (localAwards.Contains("Cards"))
                {
                    string[] cards = localAwards["Cards"].ToString().Split('_');
                    for (int i = 0; i < cards.Length; i++)
                    {
                        // Every card is shown as a bonus; only the queueing depends on
                        // receivePieceInGuide.
                        BonusShow.AddBonus("Card_" + cards[i]);
                        if (receivePieceInGuide)
                            m_pobjParent.m_queUIControllList.Enqueue("Card_" + cards[i]);
                    }
                        
                }
                if (localAwards.Contains("Card_Merger"))
                {
                    // Card_Merger has the form id_count. Guide "3" uses "62_4", which shows one
                    // Cards_62_4 bonus and queues Card_62 four times. cardMerger[1] is parsed
                    // again on every loop test.
                    string[] cardMerger = localAwards["Card_Merger"].ToString().Split('_');
                    BonusShow.AddBonus("Cards_" + cardMerger[0] + "_" + cardMerger[1]);
                    for(int i = 0; i < int.Parse(cardMerger[1]); i ++)
                    {
                        if (receivePieceInGuide)
                            m_pobjParent.m_queUIControllList.Enqueue("Card_" + cardMerger[0]);
                    }
                }
                if (localAwards.Contains("Runes"))
                {
                    string[] runes = localAwards["Runes"].ToString().Split('_');
                    for (int i = 0; i < runes.Length; i++)
                    {
                        BonusShow.AddBonus("Rune_" + runes[i]);
                        if (receivePieceInGuide)
                            m_pobjParent.m_queUIControllList.Enqueue("Rune_" + runes[i]);
                    }
                }
                // Coins, Tickets and CoinsGuide are only shown, never queued, and each bonus
                // string ends in _0.
                if (localAwards.Contains("Coins"))
                {
                    BonusShow.AddBonus("Coins_" + localAwards["Coins"].ToString() + "_" + "0");
                }
                if (localAwards.Contains("Tickets"))
                {
                    BonusShow.AddBonus("Ticket_" + localAwards["Tickets"].ToString() + "_" + "0");
                }
                if (localAwards.Contains("CoinsGuide"))
                {
                    BonusShow.AddBonus("CoinsGuide_" + localAwards["CoinsGuide"].ToString() + "_" + "0");
                }
                // The bonus display calls back into MessageBoxCallback, so closing it dispatches
                // finishCondition, normally Tap. Example: guide "3"'s award of Cards 9,
                // Card_Merger 62_4 and Coins 1000 shows three bonuses and, from an empty queue,
                // queues Card_9 plus four Card_62 entries. The five later bControlUIWrapper steps
                // of that guide each take one of these.
                BonusShow.Show(new MessageBox.MessageBoxCallback(MessageBoxCallback));
                UISystem.Instance.EnableControl(true);
                // Because of this return, award steps never stop on entry, even with a None finish
                // condition, and they skip controlParam and the dialog.
                return;
            }
            // controlParam is sent first, so on a step with both, it reaches the wrapper before
            // the queued entry.
            if (!string.IsNullOrEmpty(controlParam) && uiWrapper != null)
                uiWrapper.Control(controlParam);
            // Takes one entry per step. With an empty queue the step still shows its dialog but
            // does not control the wrapper.
            if (bControlUIWrapper && uiWrapper != null && m_pobjParent.m_queUIControllList.Count > 0)
                uiWrapper.Control(m_pobjParent.m_queUIControllList.Dequeue());
            if (opDialog != null)
            {
                // The callback stores the layer, initialises its StepDialog with this step, and
                // routes the dialog's result to MessageBoxCallback. A null layer leaves the step
                // active with no dialog, waiting for its finish event.
                UISystem.Instance.CreateDialogGuideBox(opDialog, delegate(GameObject layer)
                {
                    m_objDialog = layer;
                    if (m_objDialog == null)
                        return;
                    m_objDialog.GetComponent<StepDialog>().Init(this, opDialog.ToString());
                    m_objDialog.GetComponent<StepDialog>().SetCallback(new MessageBox.MessageBoxCallback(MessageBoxCallback));
                });
            }
            else
                UISystem.Instance.EnableControl(true);
            // A None finish condition makes the step display-only: guide "3" step 1 stops here, so
            // Enter returns Finish and the guide moves straight on to step 2.
            if (finishCondition == GuideCondition.None)
                Stop();
        }

        /// <summary>
        /// Links dialog and bonus callbacks to the guide flow. The button result is ignored, and
        /// the step's own finish condition is dispatched with its stored wrapper.
        /// </summary>
        void MessageBoxCallback(int ret)
        {
            Singleton<GuideSystem>.Instance.OnEvent(finishCondition, uiWrapper);
        }
        /// <summary>
        /// Ends the step: clears the active flag, optionally resumes the wrapper, disables control
        /// and destroys the dialog, then reports the lost point and the Umeng point. It does not
        /// advance the guide; the caller does that after receiving Finish.
        /// </summary>
        void Stop()
        {
            m_bActive = false;
            if (bResumeUIonFInish && uiWrapper != null)
                uiWrapper.Resume();
            uiWrapper = null;
            // Control is disabled on every stop. Start enables it again for the next step, and
            // GuideSystem.OnEvent enables it when a whole guide finishes at the queue head.
            UISystem.Instance.EnableControl(false);
            if (opDialog != null)
            {
                UISystem.Instance.DestroyGuideDialog(m_objDialog);
                m_objDialog = null;
            }
            // OnAckLostPoint only logs, whatever the response.
            if (n32LastPoint != -1)
            {
                WWWForm lostPoint = new WWWForm();
                lostPoint.AddField("LostPoint", n32LastPoint.ToString());
                HttpClient.Instance.Request("user.php?do=EditLostPoint", lostPoint, new HttpClient.OnResponse(OnAckLostPoint));
            }
            if(n32UmengLastPoint != -1)
            {
                // Example: guide "1" step 7 carries n32UmengLastPoint 5, which the table maps to
                // click_mission.
                Dictionary<int, string> guideEventDic = Singleton<GuideSystem>.Instance.umengGuideEvents;
                string pointName;
                if(guideEventDic.TryGetValue(n32UmengLastPoint, out pointName))
                    Umeng.Analytics.Event(pointName); 
                else
                    DebugLog.LogError("umeng point not exist - " + n32UmengLastPoint);
            }
        }
        void OnAckLostPoint(Response res)
        {
            DebugLog.Log("Receive Lost Point " + n32LastPoint);
        }

        /// <summary>
        /// Writes the fresh step only to the local user record. Callers do this after the server
        /// has accepted the same value in an EditFresh request.
        /// </summary>
        public void ChangeFreshStep(int step)
        {
            UserData.Instance.Info.SetFreshStep(m_pobjParent.m_strGuideID, step);
        }
    }
    //A guide
    public class Guide
    {
        /// <summary>
        /// Key in m_objGuidesData and the prefix of every FreshStep value posted for this guide.
        /// </summary>
        public string m_strGuideID;    // Guide ID   
        /// <summary>
        /// This guide cannot start while the named guide is still in m_objGuidesData; null means no
        /// prerequisite.
        /// </summary>
        public string m_strPrevious;   // Previous guide ID   
        /// <summary>
        /// Used twice. Guide.OnEvent requires the player's Level to be at least this value, and
        /// GuideComparer queues guides that qualify on the same event lowest value first.
        /// </summary>
        public int m_n32Priority;      // Priority
        /// <summary>
        /// Layer that Activate brings up after entering the first step; null or empty skips
        /// navigation.
        /// </summary>
        public string m_strStartUIPath;// UI path
        /// <summary>
        /// Compared with Step.n32Step, not with the list index. Finishing the step with this number
        /// pushes the stored fresh step to m_StepMax.
        /// </summary>
        public int m_LogicFinish;      // Point where logic finish(Not the point where guide finish)
        /// <summary>
        /// Value posted and stored as the fresh step at the logic-finish step and again from
        /// OnFinish if it is still lower. InitGuideData compares the stored value with a per-guide
        /// threshold to decide whether to build the guide again.
        /// </summary>
        public int m_StepMax;
        public string m_strTDTag;
        /// <summary>
        /// True from Activate onward; an active guide receives events through its current step
        /// instead of being tested for starting.
        /// </summary>
        public bool Active { get { return m_bActive; } }
        /// <summary>
        /// Set when GuideSystem queues the guide and cleared by Activate, so a queued guide is
        /// neither tested again nor queued twice.
        /// </summary>
        public bool Prepared { get { return m_bPrepared; } set { m_bPrepared = value; } }
        /// <summary>
        /// Zero-based index into m_listSteps. Activate sets it to -1 so that StepOver's first
        /// increment lands on index 0.
        /// </summary>
        public int m_n32CurrStep;
        // Steps
        public List<Step> m_listSteps;
        /// <summary>
        /// Control entries shared by the guide's steps: award steps and edit-point acknowledgements
        /// add to it, and bControlUIWrapper steps take one entry each.
        /// </summary>
        public Queue<string> m_queUIControllList = new Queue<string>();
        private bool m_bActive;
        private bool m_bPrepared;
        /// <summary>
        /// Any one of these conditions can start the guide; AddCondition keeps them free of
        /// duplicates.
        /// </summary>
        private List<GuideCondition> m_listStartConditions = new List<GuideCondition>();

        public Guide()
        {
        }
        /// <summary>
        /// The order of calls sets the step order. The list is created on the first call, so a
        /// guide with no steps has a null list.
        /// </summary>
        public void AddStep(Step step)
        {
            if (m_listSteps == null)
                m_listSteps = new List<Step>();
            m_listSteps.Add(step);
        }
        /// <summary>
        /// Resets the guide to inactive and unprepared at index 0, then sends the UI back to the
        /// root layer through GuideSystem.OnGuideError.
        /// </summary>
        public void OnStepError()
        {
            m_bActive = false;
            m_bPrepared = false;
            m_n32CurrStep = 0;
            m_queUIControllList = null;
            Singleton<GuideSystem>.Instance.OnGuideError();
        }
        public void AddCondition(GuideCondition condition)
        {
            if (!m_listStartConditions.Contains(condition))
                m_listStartConditions.Add(condition);
        }

        /// <summary>
        /// GuideSystem calls this when the guide reaches the queue head. It enters the first step
        /// or steps with the triggering condition, then brings up the start layer, trying in turn:
        /// already showing, found further back in the UI stack, present at the root, and otherwise
        /// created. Example: guide "1" activated on EnterMainUI enters step 1, whose start
        /// condition matches, so the result is Active.
        /// </summary>
        public Result Activate(GuideCondition condition, IUIWrapper wrapper)
        {
            // Active keeps the guide out of GuideSystem's scan for new guides, and clearing
            // Prepared records that it is no longer merely queued.
            m_bActive = true;
            m_bPrepared = false;
            m_n32CurrStep = -1;
            Result result = StepOver(condition, wrapper);
            // A first step that is still waiting for its start condition still counts as a running
            // guide.
            if (result == Result.None)
                result = Result.Active;
            // Navigation runs after StepOver whatever it returned, including Finish.
            if (!string.IsNullOrEmpty(m_strStartUIPath))
            {
                // Already in the start ui layer
                if (UISystem.Instance.InLayer(m_strStartUIPath))
                    return result;
                // Found the start ui layer in the UI Stack
                if (UISystem.Instance.Backward(m_strStartUIPath) != null)
                    return result;
                
                // Back to root layer, check if m_strStartUIPath is in root
                UISystem.Instance.BacktoRoot();
                if (UISystem.Instance.IsRootLayer(m_strStartUIPath))
                    return result;

                // Otherwise, do create start ui layer
                UISystem.Instance.CreateLayer(m_strStartUIPath);
            }
            else if (m_strGuideID == "7")
            {
                UISystem.Instance.Top.SendMessage("LoadMap", "2");
            }
            
            return result;
        }

        /// <summary>
        /// Serves two roles. For an inactive guide it only reports whether the guide qualifies to
        /// start (Active), without starting it. For an active guide it feeds the event to the
        /// current step and advances on Finish. GuideSystem reads Active from an inactive guide as
        /// a request to queue it, and Finish from the running guide as a request to remove it.
        /// </summary>
        public Result OnEvent(GuideCondition condition, IUIWrapper wrapper)
        {
            //record finished optional guides
            if(m_n32CurrStep == m_listSteps.Count-1)
            {
                // These three conditions are the finish conditions of the last steps of guides
                // "11", "12" and "13". The flag is set before the step sees the event, and
                // InitGuideData no longer builds that guide once its flag is set.
                if(condition == GuideCondition.EnterGesture && !UserSettings.HaveDoTicketBugGuide)
                    UserSettings.HaveDoTicketBugGuide = true;
                else if(condition == GuideCondition.EnterPurchaseUI && !UserSettings.HaveDoPurchaseGuide)
                    UserSettings.HaveDoPurchaseGuide = true;
                else if(condition == GuideCondition.ClickRechageBtn && !UserSettings.HaveDoRechargeGuide)
                    UserSettings.HaveDoRechargeGuide = true;
            }
            
            if (!m_bActive)
            {
                if (!m_listStartConditions.Contains(condition))
                    return Result.None;
                // Example: guide "8" names "7" as its previous guide, so MazeStairsExplore is
                // ignored while guide "7" is still in the table.
                if (!string.IsNullOrEmpty(m_strPrevious))
                {
                    if (!Singleton<GuideSystem>.Instance.IsGuideComplete(m_strPrevious))
                        return Result.None;
                }
                // Example: guide "5" has m_n32Priority 21, so a level 20 player gets None. With no
                // user info, the level test is skipped.
                if (UserData.Instance.Info != null &&
                    UserData.Instance.Info.Level < m_n32Priority)
                    return Result.None;
                return Result.Active;
            }
            else
            {
                // The same condition is passed on to StepOver, so the next step can start on the
                // very event that finished this one.
                Result result = m_listSteps[m_n32CurrStep].OnEvent(condition, wrapper);
                if (result == Result.Finish)
                    result = StepOver(condition, wrapper);
                // Active is turned into None, so GuideSystem acts only on Finish from a running
                // guide.
                if (result == Result.Active)
                    result = Result.None;
                return result;
            }
        }

        /// <summary>
        /// Advances past steps that finish on entry until a step waits or starts, or the list ends.
        /// Example: guide "3" activated on EnterMainUI from index -1 enters step 1, which has
        /// finishCondition None and returns Finish, so the loop enters step 2, which starts and
        /// returns Active.
        /// </summary>
        Result StepOver(GuideCondition condition, IUIWrapper wrapper)
        {
            Result result = Result.None;
            do
            {
                m_n32CurrStep++;
                // The end is reached either when the last step finishes or when every remaining
                // step finishes on entry.
                if (m_n32CurrStep >= m_listSteps.Count)
                {
                    OnFinish();
                    return Result.Finish;
                }
                // Each step is entered with the event that advanced the guide, so a step whose
                // start condition equals that event starts at once.
                result = m_listSteps[m_n32CurrStep].Enter(condition, wrapper);
            }
            while (result == Result.Finish);
            return result;
        }

        /// <summary>
        /// Runs once the last step is passed. While MainInterface.S_IsCompletionFlash is false it
        /// returns without syncing. Otherwise, if the stored fresh step is below m_StepMax, it
        /// posts guide id plus m_StepMax and on success stores it through the last step. Example:
        /// guide "4" already stored 13 at its logic-finish step, so no request is sent here.
        /// </summary>
        void OnFinish()
        {
            if (m_strGuideID == "2")
            {
                // Only guide "2" reports the tutorial-finish action; a retry below calls OnFinish
                // again and therefore repeats this call.
                MATPlugins.MATtrackAction(MATPlugins.EventID.Tutorialfinish, 0, null);
            }

            // Captured for the callback, because ChangeFreshStep is a Step method.
            Step lastStep = m_listSteps[m_listSteps.Count - 1];
            if (!MainInterface.S_IsCompletionFlash())
                return;
            if (UserData.Instance.Info.GetFreshStep(m_strGuideID) < m_StepMax)
            {
                WWWForm fresh = new WWWForm();
                fresh.AddField("FreshStep", m_strGuideID + "_" + m_StepMax);
                HttpClient.Instance.Request("user.php?do=EditFresh", fresh, delegate (Response res)
                {
                    if (!res.Success)
                    {
                        DebugLog.Log("EditFresh failed when guide finish! Retry in 3 seconds");
                        // Retries the whole method; NextTick receives 3, which the log message
                        // describes as seconds.
                        GameClient.Instance.NextTick(OnFinish, 3);
                        return;
                    }
                    lastStep.ChangeFreshStep(m_StepMax);
                });
            }
        }
    }
    //Guide Comparer
    private class GuideComparer : IComparer<Guide>
    {
        public GuideComparer() { }
        /// <summary>
        /// The result is negative when a has the lower value, so lower priorities sort first. The
        /// priorities assigned here are small, so the subtraction cannot overflow.
        /// </summary>
        public int Compare(Guide a, Guide b)
        {
            return a.m_n32Priority - b.m_n32Priority;
        }
    }
    //umeng guide events
    Dictionary<int, string> umengGuideEvents = new Dictionary<int, string> {
        {5,"click_mission"},
        {6,"click_point1_1"},
        {7,"click_battle_1"},
        {8,"slide_card"},
        {9,"click_start_battle_1"},
        {10,"click_auto_battle"},
        {11,"click_card_group"},
        {12,"click_configuration_card"},
        {13,"click_save"},
        {14,"click_point1_2"},
        {15,"click_battle_2"},
        {16,"click_store_firsttime"},
        {17,"click_luckycard_firsttime"}};
    #region BUILD_GUIDE_DATA
    /// <summary>
    /// Builds seven steps numbered 1 to 7 for the flashback guide. Each step starts on
    /// BattleDialogue and finishes on Tap, so after a Tap the next step is entered with Tap,
    /// returns None, and waits for the next BattleDialogue.
    /// </summary>
    private void BuildGuide_0Data()
    {
        // step starts at 1 and is post-incremented, so the first step gets n32Step 1, and list
        // order follows the AddStep calls in every builder.
        int step = 1;
        //teach this player how to play the game
        Step chap00 = new Step(m_objGuidesData["0"]);
        chap00.n32Step = step++;
        chap00.strId = "first_battle1";
        chap00.rightPerson = "226_0";
        chap00.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("xianrendaitu");
        chap00.opDialog = "Guide/White_Dialog";
        chap00.startCondition = GuideCondition.BattleDialogue;
        chap00.finishCondition = GuideCondition.Tap;
        m_objGuidesData["0"].AddStep(chap00);

        Step chap01 = new Step(m_objGuidesData["0"]);
        chap01.n32Step = step++;
        chap01.strId = "first_battle2";
        chap01.leftPerson = "103_9";
        chap01.leftName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("xuanwomingren");
        chap01.opDialog = "Guide/White_Dialog";
        chap01.startCondition = GuideCondition.BattleDialogue;
        chap01.finishCondition = GuideCondition.Tap;
        m_objGuidesData["0"].AddStep(chap01);

        Step chap02 = new Step(m_objGuidesData["0"]);
        chap02.n32Step = step++;
        chap02.strId = "first_battle3";
        chap02.rightPerson = "226_0";
        chap02.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("xianrendaitu");
        chap02.opDialog = "Guide/White_Dialog";
        chap02.startCondition = GuideCondition.BattleDialogue;
        chap02.finishCondition = GuideCondition.Tap;
        m_objGuidesData["0"].AddStep(chap02);

        Step chap03 = new Step(m_objGuidesData["0"]);
        chap03.n32Step = step++;
        chap03.strId = "first_battle4";
        chap03.leftPerson = "228_0";
        chap03.leftName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("xianrenban");
        chap03.opDialog = "Guide/White_Dialog";
        chap03.startCondition = GuideCondition.BattleDialogue;
        chap03.finishCondition = GuideCondition.Tap;
        m_objGuidesData["0"].AddStep(chap03);

        Step chap04 = new Step(m_objGuidesData["0"]);
        chap04.n32Step = step++;
        chap04.strId = "first_battle5";
        chap04.leftPerson = "228_0";
        chap04.leftName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("xianrenban");
        chap04.opDialog = "Guide/White_Dialog";
        chap04.startCondition = GuideCondition.BattleDialogue;
        chap04.finishCondition = GuideCondition.Tap;
        m_objGuidesData["0"].AddStep(chap04);

        Step chap05 = new Step(m_objGuidesData["0"]);
        chap05.n32Step = step++;
        chap05.strId = "first_battle6";
        chap05.rightPerson = "103_9";
        chap05.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("xuanwomingren");
        chap05.opDialog = "Guide/White_Dialog";
        chap05.startCondition = GuideCondition.BattleDialogue;
        chap05.finishCondition = GuideCondition.Tap;
        m_objGuidesData["0"].AddStep(chap05);

        Step chap06 = new Step(m_objGuidesData["0"]);
        chap06.n32Step = step++;
        chap06.strId = "first_battle7";
        chap06.leftPerson = "133_0";
        chap06.leftName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("gangshou");
        chap06.opDialog = "Guide/White_Dialog";
        chap06.startCondition = GuideCondition.BattleDialogue;
        chap06.finishCondition = GuideCondition.Tap;
        m_objGuidesData["0"].AddStep(chap06);
    }
    /// <summary>
    /// Builds eighteen steps numbered 1 to 18. Step 1 waits for EnterMainUI, step 15 for
    /// AttackerCardWaitReady and step 16 for CardManualEnterBattleArea; the rest start as soon as
    /// the guide reaches them. Step 18 equals m_LogicFinish, so finishing it pushes the fresh step
    /// to 18 first.
    /// </summary>
    private void BuildGuide_1Data()
    {
        int step = 1;
        //teach this player how to play the game
        Step chap00 = new Step(m_objGuidesData["1"]);
        chap00.n32Step = step++;
        chap00.strId = "fightguide01";
        chap00.leftPerson = "101_1";
        chap00.leftName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("mingren");
        chap00.opDialog = "Guide/White_Dialog";
        chap00.startCondition = GuideCondition.EnterMainUI;
        chap00.finishCondition = GuideCondition.Tap;
        chap00.m_strTDTag = "guide_battle_start";
        m_objGuidesData["1"].AddStep(chap00);

        Step chap01 = new Step(m_objGuidesData["1"]);
        chap01.n32Step = step++;
        chap01.strId = "fightguide02";
        chap01.rightPerson = "111_0";
        chap01.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("huoying");
        chap01.opDialog = "Guide/White_Dialog";
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.Tap;
        m_objGuidesData["1"].AddStep(chap01);

        
        Step chap02 = new Step(m_objGuidesData["1"]);
        chap02.n32Step = step++;
        chap02.strId = "fightguide03";
        chap02.leftPerson = "101_9";
        chap02.leftName = "？？";
        chap02.opDialog = "Guide/White_Dialog";
        chap02.startCondition = GuideCondition.None;
        chap02.finishCondition = GuideCondition.Tap;
        m_objGuidesData["1"].AddStep(chap02);

        Step chap03 = new Step(m_objGuidesData["1"]);
        chap03.n32Step = step++;
        chap03.strId = "fightguide04";
        chap03.rightPerson = "111_9";
        chap03.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("huoying");
        chap03.opDialog = "Guide/White_Dialog";
        chap03.startCondition = GuideCondition.None;
        chap03.finishCondition = GuideCondition.Tap;
        m_objGuidesData["1"].AddStep(chap03);

        Step chap04 = new Step(m_objGuidesData["1"]);
        chap04.n32Step = step++;
        chap04.strId = "fightguide05";
        // Portrait strings depend on Sex and are read when the guide is built, so they reflect the
        // user info present when InitGuideData runs.
        chap04.leftPerson =UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        chap04.leftName = UserData.Instance.Info.NickName;
        chap04.opDialog = "Guide/White_Dialog";
        chap04.startCondition = GuideCondition.None;
        chap04.finishCondition = GuideCondition.Tap;
        m_objGuidesData["1"].AddStep(chap04);

        Step chap05 = new Step(m_objGuidesData["1"]);
        chap05.n32Step = step++;
        chap05.strId = "fightguide06";
        chap05.rightPerson = "111_2";
        chap05.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("huoying");
        chap05.opDialog = "Guide/White_Dialog";
        chap05.startCondition = GuideCondition.None;
        chap05.finishCondition = GuideCondition.Tap;
        m_objGuidesData["1"].AddStep(chap05);

        Step chap06 = new Step(m_objGuidesData["1"]);
        chap06.n32Step = step++;
        chap06.opDialog = "Guide/Map_Dialog";
        chap06.startCondition = GuideCondition.None;
        chap06.finishCondition = GuideCondition.EnterMapUI;
        // When this step stops, it posts LostPoint 4 and sends the Umeng event keyed 5.
        chap06.n32LastPoint = 4;
        chap06.n32UmengLastPoint = 5;
        chap06.m_strTDTag = "guide_battle_entermapui";
        m_objGuidesData["1"].AddStep(chap06);

        Step chap07 = new Step(m_objGuidesData["1"]);
        chap07.n32Step = step++;
        chap07.strId = "fightguide07";
        chap07.rightPerson = "104_9";
        chap07.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("xiaoyin");
        chap07.opDialog = "Guide/White_Dialog";
        chap07.startCondition = GuideCondition.None;
        chap07.finishCondition = GuideCondition.Tap;
        m_objGuidesData["1"].AddStep(chap07);

        Step chap08 = new Step(m_objGuidesData["1"]);
        chap08.n32Step = step++;
        chap08.strId = "fightguide08";
        chap08.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_4" : "m_0_4";
        chap08.leftName = UserData.Instance.Info.NickName;
        chap08.opDialog = "Guide/White_Dialog";
        chap08.startCondition = GuideCondition.None;
        chap08.finishCondition = GuideCondition.Tap;
        m_objGuidesData["1"].AddStep(chap08);

        Step chap09 = new Step(m_objGuidesData["1"]);
        chap09.n32Step = step++;
        chap09.strId = "fightguide09";
        chap09.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_2" : "m_0_2";
        chap09.leftName = UserData.Instance.Info.NickName;
        chap09.opDialog = "Guide/White_Dialog";
        chap09.startCondition = GuideCondition.None;
        chap09.finishCondition = GuideCondition.Tap;
        m_objGuidesData["1"].AddStep(chap09);

        Step chap10 = new Step(m_objGuidesData["1"]);
        chap10.n32Step = step++;
        chap10.strId = "fightguide10";
        chap10.rightPerson = "101_2";
        chap10.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("mingren");
        chap10.opDialog = "Guide/White_Dialog";
        chap10.startCondition = GuideCondition.None;
        chap10.finishCondition = GuideCondition.Tap;
        m_objGuidesData["1"].AddStep(chap10);

        Step chap11 = new Step(m_objGuidesData["1"]);
        chap11.n32Step = step++;
        chap11.strId = "fightguide11";
        chap11.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_2" : "m_0_2";
        chap11.leftName = UserData.Instance.Info.NickName;
        chap11.opDialog = "Guide/White_Dialog";
        chap11.startCondition = GuideCondition.None;
        chap11.finishCondition = GuideCondition.Tap;
        m_objGuidesData["1"].AddStep(chap11);

        Step chap12 = new Step(m_objGuidesData["1"]);
        chap12.n32Step = step++;
        chap12.opDialog = "Guide/Dialog_ClickStage1_1";
        chap12.startCondition = GuideCondition.None;
        chap12.finishCondition = GuideCondition.EnterStageUI;
        // Start sends this only if the event that entered the step carried a wrapper.
        chap12.controlParam = "stopMoving";
        chap12.n32LastPoint = 5;
        chap12.n32UmengLastPoint = 6;
        chap12.m_strTDTag = "guide_battle_clickstage";
        m_objGuidesData["1"].AddStep(chap12);

        Step chap13 = new Step(m_objGuidesData["1"]);
        chap13.n32Step = step++;
        chap13.opDialog = "Guide/Battle_Dialog";
        chap13.startCondition = GuideCondition.None;
        chap13.finishCondition = GuideCondition.EnterBattleUI;
        chap13.n32LastPoint = 6;
        chap13.n32UmengLastPoint = 7;
        chap13.m_strTDTag = "guide_battle_startbattle"; 
        m_objGuidesData["1"].AddStep(chap13);

        Step chap14 = new Step(m_objGuidesData["1"]);
        chap14.n32Step = step++;
        chap14.strId = "fightGuide3";
        chap14.opDialog = "Guide/Battle_Card1_Dialog";
        chap14.startCondition = GuideCondition.AttackerCardWaitReady;
        chap14.finishCondition = GuideCondition.ClickWaitingCard;
        chap14.n32UmengLastPoint = 8;
        m_objGuidesData["1"].AddStep(chap14);

        Step chap15 = new Step(m_objGuidesData["1"]);
        chap15.n32Step = step++;
        chap15.strId = "fightGuide4";
        chap15.opDialog = "Guide/Battle_Card2_Dialog";
        chap15.startCondition = GuideCondition.CardManualEnterBattleArea;
        chap15.finishCondition = GuideCondition.ClickButtonManualBattle;
        chap15.n32UmengLastPoint = 9;
        m_objGuidesData["1"].AddStep(chap15);

        Step chap16 = new Step(m_objGuidesData["1"]);
        chap16.n32Step = step++;
        chap16.opDialog = "Guide/Box";
        chap16.startCondition = GuideCondition.None;
        // This step finishes on a battle event rather than a tap, so it stays on screen until
        // AttackerCardWaitReady is dispatched.
        chap16.finishCondition = GuideCondition.AttackerCardWaitReady;
        m_objGuidesData["1"].AddStep(chap16);

        Step chap17 = new Step(m_objGuidesData["1"]);
        chap17.n32Step = step++;
        chap17.strId = "fightGuide7";
        chap17.opDialog = "Guide/Battle_Card4_Dialog";
        chap17.startCondition = GuideCondition.None;
        chap17.finishCondition = GuideCondition.ClickButtonAutoBattle;
        chap17.n32LastPoint = 7;
        chap17.n32UmengLastPoint = 10;
        chap17.m_strTDTag = "guide_battle_end";
        m_objGuidesData["1"].AddStep(chap17);
    }

    /// <summary>
    /// Builds eighteen steps numbered 1 to 18. Step 9 is the edit point that posts "2_10", step 10
    /// shows a local card award, and step 14 is the only bControlUIWrapper step using the queue
    /// they fill. m_LogicFinish 16 falls on the back-button step, so the fresh step reaches 17 with
    /// two steps left.
    /// </summary>
    private void BuildGuide_2Data()
    {
        int step = 1;
        
        Step chap00 = new Step(m_objGuidesData["2"]);
        chap00.n32Step = step++;
        chap00.strId = "cardgroupguide01";
        chap00.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_3" : "m_0_3";
        chap00.leftName = UserData.Instance.Info.NickName;
        chap00.opDialog = "Guide/White_Dialog";
        chap00.startCondition = GuideCondition.EnterMapUI;
        chap00.finishCondition = GuideCondition.Tap;
        chap00.m_strTDTag = "guide_cardgroup_start"; 
        m_objGuidesData["2"].AddStep(chap00);

        Step chap01 = new Step(m_objGuidesData["2"]);
        chap01.n32Step = step++;
        chap01.strId = "cardgroupguide02";
        chap01.rightPerson = "201_0";
        chap01.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("wumingrenzhe");
        chap01.opDialog = "Guide/White_Dialog";
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.Tap;
        m_objGuidesData["2"].AddStep(chap01);

        Step chap02 = new Step(m_objGuidesData["2"]);
        chap02.n32Step = step++;
        chap02.strId = "cardgroupguide03";
        chap02.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        chap02.leftName = UserData.Instance.Info.NickName;
        chap02.opDialog = "Guide/White_Dialog";
        chap02.startCondition = GuideCondition.None;
        chap02.finishCondition = GuideCondition.Tap;
        m_objGuidesData["2"].AddStep(chap02);

        Step chap03 = new Step(m_objGuidesData["2"]);
        chap03.n32Step = step++;
        chap03.strId = "cardgroupguide04";
        chap03.rightPerson = "201_0";
        chap03.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("wumingrenzhe");
        chap03.opDialog = "Guide/White_Dialog";
        chap03.startCondition = GuideCondition.None;
        chap03.finishCondition = GuideCondition.Tap;
        m_objGuidesData["2"].AddStep(chap03);

        Step chap04 = new Step(m_objGuidesData["2"]);
        chap04.n32Step = step++;
        chap04.strId = "cardgroupguide05";
        chap04.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_2" : "m_0_2";
        chap04.leftName = UserData.Instance.Info.NickName;
        chap04.opDialog = "Guide/White_Dialog";
        chap04.startCondition = GuideCondition.None;
        chap04.finishCondition = GuideCondition.Tap;
        m_objGuidesData["2"].AddStep(chap04);

        Step chap05 = new Step(m_objGuidesData["2"]);
        chap05.n32Step = step++;
        chap05.strId = "cardgroupguide06";
        chap05.rightPerson = "201_0";
        chap05.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("wumingrenzhe");
        chap05.opDialog = "Guide/White_Dialog";
        chap05.startCondition = GuideCondition.None;
        chap05.finishCondition = GuideCondition.Tap;
        m_objGuidesData["2"].AddStep(chap05);

        Step chap06 = new Step(m_objGuidesData["2"]);
        chap06.n32Step = step++;
        chap06.strId = "cardgroupguide07";
        chap06.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        chap06.leftName = UserData.Instance.Info.NickName;
        chap06.opDialog = "Guide/White_Dialog";
        chap06.startCondition = GuideCondition.None;
        chap06.finishCondition = GuideCondition.Tap;
        m_objGuidesData["2"].AddStep(chap06);

        Step chap07 = new Step(m_objGuidesData["2"]);
        chap07.n32Step = step++;
        chap07.strId = "cardgroupguide08";
        chap07.rightPerson = "112_0";
        chap07.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("muyewang");
        chap07.opDialog = "Guide/White_Dialog";
        chap07.startCondition = GuideCondition.None;
        chap07.finishCondition = GuideCondition.Tap;
        m_objGuidesData["2"].AddStep(chap07);

        Step chap08 = new Step(m_objGuidesData["2"]);
        chap08.n32Step = step++;
        chap08.strId = "cardgroupguide09";
        chap08.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_1" : "m_0_1";
        chap08.leftName = UserData.Instance.Info.NickName;
        chap08.opDialog = "Guide/White_Dialog";
        chap08.startCondition = GuideCondition.None;
        chap08.finishCondition = GuideCondition.Tap;
        chap08.bEditPoint = true;
        m_objGuidesData["2"].AddStep(chap08);

        Step chap09 = new Step(m_objGuidesData["2"]);
        chap09.n32Step = step++;
        chap09.opDialog = null;
        chap09.startCondition = GuideCondition.None;
        chap09.finishCondition = GuideCondition.Tap;
        // Cards is a JSON number here; ToString gives its digits, so a single Card_3 bonus is
        // shown.
        chap09.localAwards = JsonMapper.ToObject("{\"Cards\":3}");
        m_objGuidesData["2"].AddStep(chap09);

        Step chap10 = new Step(m_objGuidesData["2"]);
        chap10.n32Step = step++;
        chap10.opDialog = "Guide/Dialog_ClickButtonCardGroup";
        chap10.startCondition = GuideCondition.None;
        chap10.finishCondition = GuideCondition.EnterCardRuneGroup;
        chap10.n32LastPoint = 8;
        chap10.n32UmengLastPoint = 11;
        chap10.m_strTDTag = "guide_cardgroup_opencardgroupui"; 
        m_objGuidesData["2"].AddStep(chap10);

		Step chap11 = new Step(m_objGuidesData["2"]);
        chap11.n32Step = step++;
        chap11.opDialog = "Guide/CardSetting_Dialog";
        chap11.startCondition = GuideCondition.None;
        chap11.finishCondition = GuideCondition.EnterSetCard;
        // The pause is not undone by this step; steps 13 and 14 pause as well, and only step 14
        // resumes when it stops.
        chap11.bPauseUIonStart = true;
        chap11.bResumeUIonFInish = false;
        chap11.n32LastPoint = 9;
        chap11.n32UmengLastPoint = 12;
        chap11.m_strTDTag = "guide_cardgroup_opensetcardgroupui"; 
        m_objGuidesData["2"].AddStep(chap11);



        Step chap12 = new Step(m_objGuidesData["2"]);
        chap12.n32Step = step++;
        chap12.opDialog = "Guide/Cards_Runes_Cancel_Dialog";
        chap12.startCondition = GuideCondition.None;
        chap12.finishCondition = GuideCondition.ClickCard;
        // This control string goes straight to the wrapper through controlParam, not through the
        // shared queue.
        chap12.controlParam = "EquipCard_33";
        chap12.bPauseUIonStart = true;
        chap12.bResumeUIonFInish = false;
        m_objGuidesData["2"].AddStep(chap12);     

        Step chap13 = new Step(m_objGuidesData["2"]);
        chap13.n32Step = step++;

        chap13.opDialog = "Guide/Cards_Runes_Cancel_Dialog";
        chap13.startCondition = GuideCondition.None;
        chap13.finishCondition = GuideCondition.ClickCard;
        chap13.bControlUIWrapper = true;
        chap13.bPauseUIonStart = true;
        chap13.bResumeUIonFInish = true;
        m_objGuidesData["2"].AddStep(chap13);

        Step chap14 = new Step(m_objGuidesData["2"]);
        chap14.n32Step = step++;
        chap14.opDialog = "Guide/Dialog_ClickButtonSave";
        chap14.startCondition = GuideCondition.None;
        chap14.finishCondition = GuideCondition.EnterCardRuneGroup;
        chap14.n32LastPoint = 10;
        chap14.n32UmengLastPoint = 13;
        chap14.m_strTDTag = "guide_cardgroup_clicksavebutton"; 
        m_objGuidesData["2"].AddStep(chap14);

        Step chap15 = new Step(m_objGuidesData["2"]);
        chap15.n32Step = step++;
        chap15.opDialog = "Guide/Button_Back";
        chap15.startCondition = GuideCondition.None;
        chap15.finishCondition = GuideCondition.ClickButtonBack;
        m_objGuidesData["2"].AddStep(chap15);
		
        Step chap16 = new Step(m_objGuidesData["2"]);
        chap16.n32Step = step++;
        chap16.opDialog = "Guide/Dialog_ClickStage1_2";
        chap16.startCondition = GuideCondition.None;
        chap16.finishCondition = GuideCondition.EnterStageUI;
        chap16.n32LastPoint = 11;
        chap16.n32UmengLastPoint = 14;
        m_objGuidesData["2"].AddStep(chap16);

        Step chap17 = new Step(m_objGuidesData["2"]);
        chap17.n32Step = step++;
        chap17.opDialog = "Guide/Battle_Dialog";
        chap17.startCondition = GuideCondition.None;
        chap17.finishCondition = GuideCondition.EnterBattleUI;
        chap17.controlParam = "ResumeMoving";
        chap17.n32LastPoint = 12;
        chap17.n32UmengLastPoint = 15;
        m_objGuidesData["2"].AddStep(chap17);
    }
   
    /// <summary>
    /// Builds two steps that start as soon as they are reached. The guide is queued on EnergyEmpty,
    /// but that event only starts step 1 on activation, so a second EnergyEmpty is needed to finish
    /// it.
    /// </summary>
    private void BuildGuide_12Data()
    {
        int step = 1;
        
        Step chap04 = new Step(m_objGuidesData["12"]);
        chap04.n32Step = step++;
        chap04.opDialog = "Guide/ShowStaminaEmpty_Dialog";
        chap04.startCondition = GuideCondition.None;
        chap04.finishCondition = GuideCondition.EnergyEmpty;
        chap04.m_strTDTag = "guide_buyenergy_start";
        m_objGuidesData["12"].AddStep(chap04);

        Step chap05 = new Step(m_objGuidesData["12"]);
        chap05.n32Step = step++;
        chap05.opDialog = "Guide/ClickAddStimateBtn_Dialog";
        chap05.startCondition = GuideCondition.None;
        chap05.finishCondition = GuideCondition.EnterPurchaseUI;
        chap05.m_strTDTag = "guide_buyenergy_end";     
        m_objGuidesData["12"].AddStep(chap05);
    }
    
    /// <summary>
    /// Builds six steps numbered 1 to 6. The last one finishes on ClickRechageBtn, the event that
    /// also sets UserSettings.HaveDoRechargeGuide in Guide.OnEvent.
    /// </summary>
    private void BuildGuide_13Data()
    {
        int step = 1;
        Step chap01 = new Step(m_objGuidesData["13"]);
        chap01.n32Step = step++;
        chap01.strId = "fchargeguide1";
        chap01.leftPerson = "112_0";
        chap01.leftName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("muyewang");
        chap01.opDialog = "Guide/White_Dialog";       
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.Tap;
        chap01.m_strTDTag = "guide_firstrecharge_start";
        m_objGuidesData["13"].AddStep(chap01);

		
        Step chap02 = new Step(m_objGuidesData["13"]);
        chap02.n32Step = step++;
        chap02.opDialog = "Guide/Dialog_ClickFirstRechargeBtn";
        chap02.startCondition = GuideCondition.None;
        chap02.finishCondition = GuideCondition.EnterShowRechargeUI;    
        m_objGuidesData["13"].AddStep(chap02);

        Step chap03 = new Step(m_objGuidesData["13"]);
        chap03.n32Step = step++;
        chap03.opDialog = "Guide/ShowRecharge_benefit";
        chap03.startCondition = GuideCondition.None;
        chap03.finishCondition = GuideCondition.Tap;
        m_objGuidesData["13"].AddStep(chap03);

        Step chap04 = new Step(m_objGuidesData["13"]);
        chap04.n32Step = step++;
        chap04.opDialog = "Guide/ClickDetailCard_Dialog";
        chap04.startCondition = GuideCondition.None;
        chap04.finishCondition = GuideCondition.EnterCardDetailUI;
        m_objGuidesData["13"].AddStep(chap04);       

        Step chap05 = new Step(m_objGuidesData["13"]);
        chap05.n32Step = step++;
        chap05.opDialog = "Guide/ClickDetailCard_Dialog2";
        chap05.startCondition = GuideCondition.None;
        chap05.finishCondition = GuideCondition.EnterCardDetailUI;
        m_objGuidesData["13"].AddStep(chap05);

        Step chap06 = new Step(m_objGuidesData["13"]);
        chap06.n32Step = step++;
        chap06.opDialog = "Guide/Dialog_ClickRechargeBtn";
        chap06.startCondition = GuideCondition.None;
        chap06.finishCondition = GuideCondition.ClickRechageBtn;
        chap06.m_strTDTag = "guide_firstrecharge_end";   
        m_objGuidesData["13"].AddStep(chap06);
    }

    /// <summary>
    /// Builds fourteen steps numbered 1 to 14 in the order written, not in the order of the
    /// variable names. Steps 7 and 10 start on the same FlyCard events that finish steps 6 and 9,
    /// so one event ends the fly-card step and, through StepOver, starts the following dialogue.
    /// </summary>
    private void BuildGuide_11Data()
    {
        int step = 1;
        Step chap00 = new Step(m_objGuidesData["11"]);
        chap00.n32Step = step++;
        chap00.strId = "cardGuide1";
        chap00.rightPerson = "112_0";
        chap00.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("muyewang");
        chap00.opDialog = "Guide/White_Dialog";
        chap00.startCondition = GuideCondition.EnterMapUIForTicket;
        chap00.finishCondition = GuideCondition.Tap;
        chap00.m_strTDTag = "guide_luckycard_start";
        m_objGuidesData["11"].AddStep(chap00);

        Step chap01 = new Step(m_objGuidesData["11"]);
        chap01.n32Step = step++;
        chap01.opDialog = "Guide/Dialog_ClickButtonShop";
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.EnterShop;
        chap01.n32UmengLastPoint = 16;
        chap01.m_strTDTag = "guide_luckycard_entershop";
        m_objGuidesData["11"].AddStep(chap01);

        Step chap11 = new Step(m_objGuidesData["11"]);
        chap11.n32Step = step++;
        chap11.strId = "cardGuide2";
        chap11.rightPerson = "112_0";
        chap11.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("muyewang");
        chap11.opDialog = "Guide/White_Dialog";
        chap11.startCondition = GuideCondition.None;
        chap11.controlParam = "StopMoving";
        chap11.finishCondition = GuideCondition.Tap;
        m_objGuidesData["11"].AddStep(chap11);


        Step chap03 = new Step(m_objGuidesData["11"]);
        chap03.n32Step = step++;
        chap03.strId = "cardGuide3";
        chap03.rightPerson = "112_0";
        chap03.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("muyewang");
        chap03.opDialog = "Guide/White_Dialog";
        chap03.startCondition = GuideCondition.None;
        chap03.finishCondition = GuideCondition.Tap;
        m_objGuidesData["11"].AddStep(chap03);

        Step chap04 = new Step(m_objGuidesData["11"]);
        chap04.n32Step = step++;
        chap04.strId = "cardGuide4";
        chap04.rightPerson = "112_0";
        chap04.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("muyewang");
        chap04.opDialog = "Guide/White_Dialog";
        chap04.dialogFlyCard = "003";
        chap04.startCondition = GuideCondition.None;
        chap04.finishCondition = GuideCondition.Tap;
        m_objGuidesData["11"].AddStep(chap04);	
        
        Step chap05 = new Step(m_objGuidesData["11"]);
        chap05.n32Step = step++;
        chap05.opDialog = "Guide/FlyCard";
        chap05.startCondition = GuideCondition.None;
        chap05.finishCondition = GuideCondition.FlyCard003Finish;
        chap05.dialogFlyCard = "003";
        m_objGuidesData["11"].AddStep(chap05);

        Step chap06 = new Step(m_objGuidesData["11"]);
        chap06.n32Step = step++;
        chap06.strId = "cardGuide5";
        chap06.rightPerson = "112_0";
        chap06.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("muyewang");
        chap06.opDialog = "Guide/White_Dialog";
        chap06.startCondition = GuideCondition.FlyCard003Finish;
        chap06.finishCondition = GuideCondition.Tap;
        m_objGuidesData["11"].AddStep(chap06);

        Step chap07 = new Step(m_objGuidesData["11"]);
        chap07.n32Step = step++;
        chap07.strId = "cardGuide6";
        chap07.rightPerson = "112_0";
        chap07.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("muyewang");
        chap07.opDialog = "Guide/White_Dialog";
        chap07.dialogFlyCard = "001";
        chap07.startCondition = GuideCondition.None;
        chap07.finishCondition = GuideCondition.Tap;
        m_objGuidesData["11"].AddStep(chap07);
        
        Step chap09 = new Step(m_objGuidesData["11"]);
        chap09.n32Step = step++;
        chap09.opDialog = "Guide/FlyCard";
        chap09.startCondition = GuideCondition.None;
        chap09.finishCondition = GuideCondition.FlyCard001Finish;
        chap09.dialogFlyCard = "001";
        m_objGuidesData["11"].AddStep(chap09);

        Step chap10 = new Step(m_objGuidesData["11"]);
        chap10.n32Step = step++;
        chap10.strId = "cardGuide7";
        chap10.rightPerson = "112_0";
        chap10.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("muyewang");
        chap10.opDialog = "Guide/White_Dialog";
        chap10.dialogFlyCard = "002";
        chap10.startCondition = GuideCondition.FlyCard001Finish;
        // Step 10 finishes on FlyCard002Finish and step 11 finishes on the same condition, so a
        // second FlyCard002Finish is needed to leave step 11.
        chap10.finishCondition = GuideCondition.FlyCard002Finish;
        m_objGuidesData["11"].AddStep(chap10);
        
        
		Step chap08 = new Step(m_objGuidesData["11"]);
        chap08.n32Step = step++;
        chap08.opDialog = "Guide/FlyCard";
        chap08.startCondition = GuideCondition.None;
        chap08.finishCondition = GuideCondition.FlyCard002Finish;
        chap08.dialogFlyCard = "002";
        m_objGuidesData["11"].AddStep(chap08);
        
        Step chap13 = new Step(m_objGuidesData["11"]);
        chap13.n32Step = step++;
        chap13.strId = "cardGuide8";
        chap13.rightPerson = "112_0";
        chap13.rightName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("muyewang");
        chap13.opDialog = "Guide/White_Dialog";
        chap13.startCondition = GuideCondition.None;
        chap13.finishCondition = GuideCondition.Tap;
        m_objGuidesData["11"].AddStep(chap13);
        
        Step chap16 = new Step(m_objGuidesData["11"]);
        chap16.n32Step = step++;
        chap16.opDialog = null;
        chap16.startCondition = GuideCondition.None;
        chap16.finishCondition = GuideCondition.Tap;
        // Ticket award, shown as Ticket_1_0 and never queued.
        chap16.localAwards = JsonMapper.ToObject("{\"Tickets\":1}");
        m_objGuidesData["11"].AddStep(chap16);

        Step chap17 = new Step(m_objGuidesData["11"]);
        chap17.n32Step = step++;
        chap17.opDialog = "Guide/Dialog_ClickShopTicketBug";
        chap17.startCondition = GuideCondition.None;
        chap17.finishCondition = GuideCondition.EnterGesture;
        chap17.n32UmengLastPoint = 17;
        chap17.m_strTDTag = "guide_luckycard_end";
        m_objGuidesData["11"].AddStep(chap17);
    }


    /// <summary>
    /// Builds four steps numbered 1, 2, 3 and 5. The skip leaves 4 unused, so the last step matches
    /// m_LogicFinish 5.
    /// </summary>
    private void BuildGuide_6Data()
    {
        int step = 1;
        Step chap00 = new Step(m_objGuidesData["6"]);
        chap00.n32Step = step++;
        chap00.strId = "chipguide01";
        chap00.rightPerson = "112_0";
        chap00.rightName = m_strNpc_MuYeWan;
        chap00.opDialog = "Guide/White_Dialog";
        chap00.startCondition = GuideCondition.GetPiece;
        chap00.finishCondition = GuideCondition.Tap;
        m_objGuidesData["6"].AddStep(chap00);

        Step chap01 = new Step(m_objGuidesData["6"]);
        chap01.n32Step = step++;
        chap01.opDialog = "Guide/Piece1_Dialog";
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.EnterExchangePieceUI;
        m_objGuidesData["6"].AddStep(chap01);

        Step chap011 = new Step(m_objGuidesData["6"]);
        chap011.n32Step = step++;
        chap011.strId = "chipguide02";
        chap011.rightPerson = "112_0";
        chap011.rightName = m_strNpc_MuYeWan;
        chap011.opDialog = "Guide/White_Dialog";
        chap011.startCondition = GuideCondition.None;
        chap011.finishCondition = GuideCondition.Tap;
        m_objGuidesData["6"].AddStep(chap011);

        // Skips 4, so the following step is numbered 5.
        ++step;

        Step chap05 = new Step(m_objGuidesData["6"]);
        chap05.n32Step = step++;
        chap05.strId = "chipguide03";
        chap05.rightPerson = "112_0";
        chap05.rightName = m_strNpc_MuYeWan;
        chap05.opDialog = "Guide/White_Dialog";
        chap05.startCondition = GuideCondition.None;
        chap05.finishCondition = GuideCondition.Tap;
        m_objGuidesData["6"].AddStep(chap05);
    }
    /// <summary>
    /// Builds eighteen steps numbered 1 to 3 and 5 to 19. Step 1 stops on entry, step 5 is the edit
    /// point posting "3_6", and step 6 holds the local award. Step 18, the result screen, equals
    /// m_LogicFinish, so the fresh step is pushed to 18 before the closing dialogue in step 19.
    /// </summary>
    private void BuildGuide_3Data()
    {
        int step = 1;
        Step chap00 = new Step(m_objGuidesData["3"]);
        chap00.n32Step = step++;
        chap00.strId = "strengthguide01";
        chap00.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        chap00.leftName = UserData.Instance.Info.NickName;
        chap00.opDialog = "Guide/White_Dialog";
        chap00.startCondition = GuideCondition.EnterMainUI;
        // None makes Step.Start stop this step immediately after requesting its dialog.
        chap00.finishCondition = GuideCondition.None;
        m_objGuidesData["3"].AddStep(chap00);

        Step chap01 = new Step(m_objGuidesData["3"]);
        chap01.n32Step = step++;
        chap01.strId = "strengthguide02";
        chap01.rightPerson = "112_1";
        chap01.rightName = m_strNpc_MuYeWan;
        chap01.opDialog = "Guide/White_Dialog";
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.Tap;
        m_objGuidesData["3"].AddStep(chap01);

        Step chap02 = new Step(m_objGuidesData["3"]);
        chap02.n32Step = step++;
        chap02.strId = "strengthguide03";
        chap02.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        chap02.leftName = UserData.Instance.Info.NickName;
        chap02.opDialog = "Guide/White_Dialog";
        chap02.startCondition = GuideCondition.None;
        chap02.finishCondition = GuideCondition.Tap;
        m_objGuidesData["3"].AddStep(chap02);

        Step chap03 = new Step(m_objGuidesData["3"]);
        // Skips 4, so this edit-point step is number 5 and posts 6.
        ++step;
        chap03.n32Step = step++;
        chap03.strId = "strengthguide04";
        chap03.rightPerson = "112_1";
        chap03.rightName = m_strNpc_MuYeWan;
        chap03.opDialog = "Guide/White_Dialog";
        chap03.startCondition = GuideCondition.None;
        chap03.finishCondition = GuideCondition.Tap;
        chap03.bEditPoint = true;     
        m_objGuidesData["3"].AddStep(chap03);

        Step chap04 = new Step(m_objGuidesData["3"]);
        chap04.n32Step = step++;
        chap04.opDialog = null;
        chap04.startCondition = GuideCondition.None;
        chap04.finishCondition = GuideCondition.Tap;      
        // Values here are strings. Card_Merger "62_4" is split into id and count in Step.Start.
        chap04.localAwards = JsonMapper.ToObject("{\"Cards\":\"9\",\"Card_Merger\":\"62_4\",\"Coins\":\"1000\"}");
        m_objGuidesData["3"].AddStep(chap04);

        Step chap05 = new Step(m_objGuidesData["3"]);
        chap05.n32Step = step++;
        chap05.opDialog = "Guide/Strength_Dialog";
        chap05.startCondition = GuideCondition.None;
        chap05.finishCondition = GuideCondition.EnterStrengthRoom;
        m_objGuidesData["3"].AddStep(chap05);

        //strengthen card
        Step chap06 = new Step(m_objGuidesData["3"]);
        chap06.n32Step = step++;
        chap06.opDialog = "Guide/StrengthCard_Dialog";
        chap06.startCondition = GuideCondition.None;
        chap06.finishCondition = GuideCondition.EnterStrengthCard;
        m_objGuidesData["3"].AddStep(chap06);

        Step chap07 = new Step(m_objGuidesData["3"]);
        chap07.n32Step = step++;
        chap07.opDialog = "Guide/Strength_SelectTarget";
        chap07.startCondition = GuideCondition.None;
        chap07.finishCondition = GuideCondition.EnterSelectInterface;
        m_objGuidesData["3"].AddStep(chap07);

        Step chap08 = new Step(m_objGuidesData["3"]);
        chap08.n32Step = step++;
        chap08.opDialog = "Guide/Strength_SelectCard1_Dialog";
        chap08.startCondition = GuideCondition.None;
        chap08.finishCondition = GuideCondition.ClickCard;
        // First of the five bControlUIWrapper steps in this guide that each take one entry from
        // the award queue.
        chap08.bControlUIWrapper = true;
        chap08.bPauseUIonStart = true;
        chap08.bResumeUIonFInish = true;
        m_objGuidesData["3"].AddStep(chap08);

        Step chap09 = new Step(m_objGuidesData["3"]);
        chap09.n32Step = step++;      
        chap09.opDialog = "Guide/Button_Back";
        chap09.startCondition = GuideCondition.None;
        chap09.finishCondition = GuideCondition.EnterStrengthCard;
        m_objGuidesData["3"].AddStep(chap09);

        Step chap10 = new Step(m_objGuidesData["3"]);
        chap10.n32Step = step++;
        chap10.opDialog = "Guide/Strength_SelectMaterial_Dialog";
        chap10.startCondition = GuideCondition.None;
        chap10.finishCondition = GuideCondition.EnterSelectInterface;
        m_objGuidesData["3"].AddStep(chap10);

        Step chap11 = new Step(m_objGuidesData["3"]);
        chap11.n32Step = step++;
        chap11.opDialog = "Guide/Strength_SelectCard1_Dialog";
        chap11.startCondition = GuideCondition.None;
        chap11.finishCondition = GuideCondition.ClickCard;
        chap11.bControlUIWrapper = true;
        chap11.bPauseUIonStart = true;
        chap11.bResumeUIonFInish = false;
        m_objGuidesData["3"].AddStep(chap11);

        Step chap12 = new Step(m_objGuidesData["3"]);
        chap12.n32Step = step++;
        chap12.opDialog = "Guide/Strength_SelectCard1_Dialog";
        chap12.startCondition = GuideCondition.None;
        chap12.finishCondition = GuideCondition.ClickCard;
        chap12.bControlUIWrapper = true;
        chap12.bPauseUIonStart = true;
        chap12.bResumeUIonFInish = false;
        m_objGuidesData["3"].AddStep(chap12);

        Step chap13 = new Step(m_objGuidesData["3"]);
        chap13.n32Step = step++;
        chap13.opDialog = "Guide/Strength_SelectCard1_Dialog";
        chap13.startCondition = GuideCondition.None;
        chap13.finishCondition = GuideCondition.ClickCard;
        chap13.bControlUIWrapper = true;
        chap13.bPauseUIonStart = true;
        chap13.bResumeUIonFInish = false;
        m_objGuidesData["3"].AddStep(chap13);

        Step chap14 = new Step(m_objGuidesData["3"]);
        chap14.n32Step = step++;
        chap14.opDialog = "Guide/Strength_SelectCard1_Dialog";
        chap14.startCondition = GuideCondition.None;
        chap14.finishCondition = GuideCondition.ClickCard;
        chap14.bControlUIWrapper = true;
        chap14.bPauseUIonStart = true;
        chap14.bResumeUIonFInish = true;
        m_objGuidesData["3"].AddStep(chap14);

        Step chap15 = new Step(m_objGuidesData["3"]);
        chap15.n32Step = step++;      
        chap15.opDialog = "Guide/Button_Back";
        chap15.startCondition = GuideCondition.None;
        chap15.finishCondition = GuideCondition.EnterStrengthCard;
        m_objGuidesData["3"].AddStep(chap15);
        
        Step chap16 = new Step(m_objGuidesData["3"]);
        chap16.n32Step = step++;
        chap16.opDialog = "Guide/Strength2_Dialog";
        chap16.startCondition = GuideCondition.None;
        chap16.finishCondition = GuideCondition.EnterStrengthResult;
        m_objGuidesData["3"].AddStep(chap16);      

        Step chap17 = new Step(m_objGuidesData["3"]);
        chap17.n32Step = step++;
        chap17.strId = "strengthguide05";
        chap17.leftPerson = "112_1";
        chap17.leftName = m_strNpc_MuYeWan;
        chap17.opDialog = "Guide/White_Dialog";
        chap17.startCondition = GuideCondition.None;
        chap17.finishCondition = GuideCondition.Tap;
        m_objGuidesData["3"].AddStep(chap17);

    }
    /// <summary>
    /// Builds thirteen steps numbered 1 to 13. Step 4 is the edit point posting "4_5" and step 5
    /// gives a local rune award. Step 9, the save, equals m_LogicFinish, so it pushes the fresh
    /// step to m_StepMax 13 with four steps still to run.
    /// </summary>
    private void BuildGuide_4Data()
    {
        int step = 1;
        Step chap00 = new Step(m_objGuidesData["4"]);
        chap00.n32Step = step++;
        chap00.strId = "fuwenguide01";
        chap00.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        chap00.leftName = UserData.Instance.Info.NickName;
        chap00.opDialog = "Guide/White_Dialog";
        chap00.startCondition = GuideCondition.EnterMainUI;
        chap00.finishCondition = GuideCondition.Tap;        
        m_objGuidesData["4"].AddStep(chap00);

        Step chap01 = new Step(m_objGuidesData["4"]);
        chap01.n32Step = step++;
        chap01.strId = "fuwenguide02";
        chap01.rightPerson = "112_1";
        chap01.rightName = m_strNpc_MuYeWan;
        chap01.opDialog = "Guide/White_Dialog";
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.Tap;
        m_objGuidesData["4"].AddStep(chap01);

        Step chap02 = new Step(m_objGuidesData["4"]);
        chap02.n32Step = step++;
        chap02.strId = "fuwenguide03";
        chap02.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        chap02.leftName = UserData.Instance.Info.NickName;
        chap02.opDialog = "Guide/White_Dialog";
        chap02.startCondition = GuideCondition.None;
        chap02.finishCondition = GuideCondition.Tap;
        m_objGuidesData["4"].AddStep(chap02);

        Step chap03 = new Step(m_objGuidesData["4"]);
        chap03.n32Step = step++;
        chap03.strId = "fuwenguide04";
        chap03.rightPerson = "112_1";
        chap03.rightName = m_strNpc_MuYeWan;
        chap03.opDialog = "Guide/White_Dialog";
        chap03.startCondition = GuideCondition.None;
        chap03.finishCondition = GuideCondition.Tap;
        chap03.bEditPoint = true;
        m_objGuidesData["4"].AddStep(chap03);

        Step chap04 = new Step(m_objGuidesData["4"]);
        chap04.opDialog = null;
        chap04.n32Step = step++;
        chap04.startCondition = GuideCondition.None;
        chap04.finishCondition = GuideCondition.Tap;
        // Queues a Rune_ entry only if the queue is empty; step 8, the one bControlUIWrapper step
        // here, takes it.
        chap04.localAwards = JsonMapper.ToObject("{\"Runes\":11}");
        m_objGuidesData["4"].AddStep(chap04);

        //click button card manager
        Step chap05 = new Step(m_objGuidesData["4"]);
        chap05.n32Step = step++;
        chap05.opDialog = "Guide/Dialog_ClickButtonCardGroup_Rune";
        chap05.startCondition = GuideCondition.None;
        chap05.finishCondition = GuideCondition.EnterCardRuneGroup;
        m_objGuidesData["4"].AddStep(chap05);

        //click button set
        Step chap06 = new Step(m_objGuidesData["4"]);
        chap06.n32Step = step++;
        chap06.opDialog = "Guide/Dialog_ClickButtonSetRune";
        chap06.startCondition = GuideCondition.None;
        chap06.finishCondition = GuideCondition.EnterSetRune;
        chap06.bPauseUIonStart = true;
        chap06.bResumeUIonFInish = false;
        m_objGuidesData["4"].AddStep(chap06);

        //click rune
        Step chap07 = new Step(m_objGuidesData["4"]);
        chap07.n32Step = step++;
        chap07.opDialog = "Guide/Cards_Runes_Cancel_Dialog";
        chap07.startCondition = GuideCondition.None;
        chap07.finishCondition = GuideCondition.ClickRune;
        chap07.bControlUIWrapper = true;
        chap07.bPauseUIonStart = true;
        chap07.bResumeUIonFInish = true;
        m_objGuidesData["4"].AddStep(chap07);


        //click button save
        Step chap08 = new Step(m_objGuidesData["4"]);
        chap08.n32Step = step++;
        chap08.opDialog = "Guide/Dialog_ClickButtonSave";
        chap08.startCondition = GuideCondition.None;
        chap08.finishCondition = GuideCondition.EnterCardRuneGroup;
        m_objGuidesData["4"].AddStep(chap08);

        Step chap09 = new Step(m_objGuidesData["4"]);
        chap09.n32Step = step++;
        chap09.strId = "fuwenguide05";
        chap09.rightPerson = "112_1";
        chap09.rightName = m_strNpc_MuYeWan;
        chap09.opDialog = "Guide/White_Dialog";
        chap09.startCondition = GuideCondition.None;
        chap09.finishCondition = GuideCondition.Tap;
        m_objGuidesData["4"].AddStep(chap09);

        Step chap10 = new Step(m_objGuidesData["4"]);
        chap10.n32Step = step++;
        chap10.strId = "fuwenguide06";
        chap10.rightPerson = "112_1";
        chap10.rightName = m_strNpc_MuYeWan;
        chap10.opDialog = "Guide/White_Dialog";
        chap10.startCondition = GuideCondition.None;
        chap10.finishCondition = GuideCondition.Tap;
        m_objGuidesData["4"].AddStep(chap10);

        Step chap11 = new Step(m_objGuidesData["4"]);
        chap11.n32Step = step++;
        chap11.opDialog = "Guide/Rune_Detail_Dialog";
        chap11.startCondition = GuideCondition.None;
        chap11.finishCondition = GuideCondition.ClickRune;
        m_objGuidesData["4"].AddStep(chap11);

        Step chap12 = new Step(m_objGuidesData["4"]);
        chap12.n32Step = step++;
        chap12.strId = "fuwenguide07";
        chap12.rightPerson = "112_1";
        chap12.rightName = m_strNpc_MuYeWan;
        chap12.opDialog = "Guide/White_Dialog";
        chap12.startCondition = GuideCondition.None;
        chap12.finishCondition = GuideCondition.Tap;
        m_objGuidesData["4"].AddStep(chap12);
    }

    /// <summary>
    /// Builds sixteen steps numbered 1 to 16. Step 3 sets bEditPoint, but Step.OnEvent exempts
    /// guide "5" step 3, so it stops without an award request. Step 4 shows a local coin award, and
    /// step 16 equals m_LogicFinish.
    /// </summary>
    private void BuildGuide_5Data()
    {
        int step = 1;
        //start musing
        Step chap00 = new Step(m_objGuidesData["5"]);
        chap00.n32Step = step++;
        chap00.strId = "museguide01";
        chap00.rightPerson = "108_0";
        chap00.rightName = m_strNpc_ZiLaiYe;
        chap00.opDialog = "Guide/White_Dialog";
        chap00.startCondition = GuideCondition.EnterMainUI;
        chap00.finishCondition = GuideCondition.Tap;        
        m_objGuidesData["5"].AddStep(chap00);

        Step chap01 = new Step(m_objGuidesData["5"]);
        chap01.n32Step = step++;
        chap01.strId = "museguide02";
        chap01.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        chap01.leftName = UserData.Instance.Info.NickName;
        chap01.opDialog = "Guide/White_Dialog";
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.Tap;        
        m_objGuidesData["5"].AddStep(chap01);

        Step chap02 = new Step(m_objGuidesData["5"]);
        chap02.n32Step = step++;
        chap02.strId = "museguide03";
        chap02.rightPerson = "108_0";
        chap02.rightName = m_strNpc_ZiLaiYe;
        chap02.opDialog = "Guide/White_Dialog";
        // The guide "5" step 3 test in Step.OnEvent means this flag triggers no request.
        chap02.bEditPoint = true;
        chap02.startCondition = GuideCondition.None;
        chap02.finishCondition = GuideCondition.Tap;        
        m_objGuidesData["5"].AddStep(chap02);

        Step chap03 = new Step(m_objGuidesData["5"]);
        chap03.n32Step = step++;
        chap03.opDialog = null;
        chap03.startCondition = GuideCondition.None;
        chap03.finishCondition = GuideCondition.Tap;
        chap03.localAwards = JsonMapper.ToObject("{\"Coins\":6000}");
        m_objGuidesData["5"].AddStep(chap03);

        Step chap04 = new Step(m_objGuidesData["5"]);
        chap04.n32Step = step++;
        chap04.opDialog = "Guide/ClickMuse_Dialog";
        chap04.startCondition = GuideCondition.None;
        chap04.finishCondition = GuideCondition.EnterMuse;
        chap04.bPauseUIonStart = true;
        chap04.bResumeUIonFInish = false;
        m_objGuidesData["5"].AddStep(chap04);

        Step chap05 = new Step(m_objGuidesData["5"]);
        chap05.n32Step = step++;
        chap05.strId = "museguide04";
        chap05.rightPerson = "108_0";
        chap05.rightName = m_strNpc_ZiLaiYe;
        chap05.opDialog = "Guide/White_Dialog";
        chap05.startCondition = GuideCondition.None;
        chap05.finishCondition = GuideCondition.Tap;        
        chap05.bPauseUIonStart = true;
        chap05.bResumeUIonFInish = false;
        m_objGuidesData["5"].AddStep(chap05);

        Step chap06 = new Step(m_objGuidesData["5"]);
        chap06.n32Step = step++;        
        chap06.opDialog = "Guide/ClickMuse1_Dialog";    
        chap06.bPauseUIonStart = true;
        chap06.startCondition = GuideCondition.None;
        chap06.finishCondition = GuideCondition.GetMuseResult;
        m_objGuidesData["5"].AddStep(chap06);

        Step chap07 = new Step(m_objGuidesData["5"]);
        chap07.n32Step = step++;
        chap07.strId = "museguide05";
        chap07.rightPerson = "108_0";
        chap07.rightName = m_strNpc_ZiLaiYe;
        chap07.opDialog = "Guide/White_Dialog";
        chap07.bPauseUIonStart = true;
        chap07.startCondition = GuideCondition.None;
        chap07.finishCondition = GuideCondition.Tap;   
        m_objGuidesData["5"].AddStep(chap07);

        Step chap08 = new Step(m_objGuidesData["5"]);
        chap08.n32Step = step++;
        chap08.strId = "museguide06";
        chap08.rightPerson = "108_0";
        chap08.rightName = m_strNpc_ZiLaiYe;
        chap08.opDialog = "Guide/White_Dialog";
        chap08.bPauseUIonStart = true;
        chap08.startCondition = GuideCondition.None;
        chap08.finishCondition = GuideCondition.Tap;        
        m_objGuidesData["5"].AddStep(chap08);

        Step chap09 = new Step(m_objGuidesData["5"]);
        chap09.n32Step = step++;
        chap09.strId = "museguide07";
        chap09.rightPerson = "108_0";
        chap09.rightName = m_strNpc_ZiLaiYe;
        chap09.opDialog = "Guide/White_Dialog"; 
        chap09.bPauseUIonStart = true;
        chap09.startCondition = GuideCondition.None;
        chap09.finishCondition = GuideCondition.Tap;        
        m_objGuidesData["5"].AddStep(chap09);

        Step chap10 = new Step(m_objGuidesData["5"]);
        chap10.n32Step = step++;
        chap10.strId = "museguide08";
        chap10.rightPerson = "108_0";
        chap10.rightName = m_strNpc_ZiLaiYe;
        chap10.opDialog = "Guide/White_Dialog";
        chap10.startCondition = GuideCondition.None;
        chap10.bPauseUIonStart = true;
        chap10.finishCondition = GuideCondition.Tap;        
        m_objGuidesData["5"].AddStep(chap10);

        Step chap11 = new Step(m_objGuidesData["5"]);
        chap11.n32Step = step++;        
        chap11.opDialog = "Guide/ClickMuse1_Dialog";
        chap11.startCondition = GuideCondition.None;
        chap11.bPauseUIonStart = true;
        chap11.finishCondition = GuideCondition.GetMuseResult;
        m_objGuidesData["5"].AddStep(chap11);

        Step chap12 = new Step(m_objGuidesData["5"]);
        chap12.n32Step = step++;
        chap12.strId = "museguide09";
        chap12.rightPerson = "108_0";
        chap12.rightName = m_strNpc_ZiLaiYe;
        chap12.opDialog = "Guide/White_Dialog";
        chap12.bPauseUIonStart = true;
        chap12.startCondition = GuideCondition.None;
        chap12.finishCondition = GuideCondition.Tap;        
        m_objGuidesData["5"].AddStep(chap12);

        Step chap13 = new Step(m_objGuidesData["5"]);
        chap13.n32Step = step++;        
        chap13.opDialog = "Guide/ClickMuseHandler_Dialog";
        chap13.bPauseUIonStart = true;
        chap13.startCondition = GuideCondition.None;        
        chap13.finishCondition = GuideCondition.ClickButtonMuseHandle;
        m_objGuidesData["5"].AddStep(chap13);

        Step chap14 = new Step(m_objGuidesData["5"]);
        chap14.n32Step = step++;
        // This step has no opDialog, so Start enables control and the step waits for
        // ClickMuseHandleResult without a dialog of its own.
        chap14.startCondition = GuideCondition.None;     
        chap14.finishCondition = GuideCondition.ClickMuseHandleResult;
        chap14.bPauseUIonStart = true;
        m_objGuidesData["5"].AddStep(chap14);

        Step chap15 = new Step(m_objGuidesData["5"]);
        chap15.n32Step = step++;
        chap15.strId = "museguide10";
        chap15.rightPerson = "108_0";
        chap15.rightName = m_strNpc_ZiLaiYe;
        chap15.opDialog = "Guide/White_Dialog";
        chap15.startCondition = GuideCondition.None;
        chap15.finishCondition = GuideCondition.Tap;            
        m_objGuidesData["5"].AddStep(chap15);
    }
    /// <summary>
    /// Builds six steps numbered 1 to 5 and 7; the skip makes the last step match m_LogicFinish 7.
    /// Guide "7" has no start UI path, so Activate sends LoadMap to the top layer instead of
    /// navigating.
    /// </summary>
    private void BuildGuide_7Data()
    {
        int step = 1;
        //试炼之塔引导
        Step chap00 = new Step(m_objGuidesData["7"]);
        chap00.n32Step = step++;
        chap00.strId = "mazeGuide4";
        chap00.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_1" : "m_0_1";
        chap00.leftName = UserData.Instance.Info.NickName;
        chap00.opDialog = "Guide/White_Dialog";
        chap00.startCondition = GuideCondition.MazeStageUnlock;
        chap00.finishCondition = GuideCondition.Tap;
        chap00.bPauseUIonStart = true;
        chap00.bResumeUIonFInish = false;
        m_objGuidesData["7"].AddStep(chap00);

        Step chap01 = new Step(m_objGuidesData["7"]);
        chap01.n32Step = step++;
        chap01.strId = "mazeGuide5";
        chap01.rightPerson = "102_0";        
        chap01.rightName = m_strNpc_MingRen;
        chap01.opDialog = "Guide/White_Dialog";
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.Tap;
        chap01.bPauseUIonStart = true;
        chap01.bResumeUIonFInish = true;
        m_objGuidesData["7"].AddStep(chap01);

        Step chap02 = new Step(m_objGuidesData["7"]);
        chap02.n32Step = step++;
        chap02.strId = "mazeGuide6";
        chap02.opDialog = "Guide/ClickMazeButton_Dialog";
        chap02.controlParam = "stopMoving";
        chap02.startCondition = GuideCondition.None;
        chap02.finishCondition = GuideCondition.EnterMaze;
        m_objGuidesData["7"].AddStep(chap02);

        Step chap03 = new Step(m_objGuidesData["7"]);
        chap03.n32Step = step++;
        chap03.strId = "mazeGuide7";
        chap03.opDialog = "Guide/ClickMazeEntrance_Dialog";
        chap03.startCondition = GuideCondition.None;
        chap03.finishCondition = GuideCondition.EnterMazeEntrance;
        m_objGuidesData["7"].AddStep(chap03);

        Step chap04 = new Step(m_objGuidesData["7"]);
        chap04.n32Step = step++;
        chap04.strId = "mazeGuide8";
        chap04.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_1" : "m_0_1";
        chap04.leftName = UserData.Instance.Info.NickName;
        chap04.opDialog = "Guide/White_Dialog";
        chap04.controlParam = "ResumeMoving";
        chap04.startCondition = GuideCondition.None;
        chap04.finishCondition = GuideCondition.Tap;
        m_objGuidesData["7"].AddStep(chap04);

		// Leaves 6 unused.
		++step;
        Step chap05 = new Step(m_objGuidesData["7"]);
        chap05.n32Step = step++;
        chap05.strId = "mazeGuide9";
        chap05.rightPerson = "102_0";
        chap05.rightName = m_strNpc_MingRen;
        chap05.opDialog = "Guide/White_Dialog";
        chap05.startCondition = GuideCondition.None;
        chap05.finishCondition = GuideCondition.Tap;
        m_objGuidesData["7"].AddStep(chap05);
    }
    /// <summary>
    /// Builds three dialogue steps numbered 1 to 3. Step 1 starts on MazeStairsExplore, which is
    /// also the guide's start condition, so activation on that event starts it at once.
    /// </summary>
    private void BuildGuide_8Data()
    {
        int step = 1;
        //试炼之塔之暗道引导
        Step chap00 = new Step(m_objGuidesData["8"]);
        chap00.n32Step = step++;
        chap00.strId = "mazeGuide1";
        chap00.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_0" : "m_0_0";
        chap00.leftName = UserData.Instance.Info.NickName;
        chap00.opDialog = "Guide/White_Dialog";
        chap00.startCondition = GuideCondition.MazeStairsExplore;
        chap00.finishCondition = GuideCondition.Tap;
        m_objGuidesData["8"].AddStep(chap00);

        Step chap01 = new Step(m_objGuidesData["8"]);
        chap01.n32Step = step++;
        chap01.strId = "mazeGuide2";
        chap01.rightPerson = "102_0";
        chap01.rightName = m_strNpc_MingRen;
        chap01.opDialog = "Guide/White_Dialog";
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.Tap;
        m_objGuidesData["8"].AddStep(chap01);
        
        Step chap02 = new Step(m_objGuidesData["8"]);
        chap02.n32Step = step++;
        chap02.strId = "mazeGuide3";
        chap02.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_1" : "m_0_1";
        chap02.leftName = UserData.Instance.Info.NickName;
        chap02.opDialog = "Guide/White_Dialog";
        chap02.startCondition = GuideCondition.None;
        chap02.finishCondition = GuideCondition.Tap;
        m_objGuidesData["8"].AddStep(chap02);
    }

    /// <summary>
    /// Builds nine steps. The guide can be queued on UserLevelUP or EnterMainUI, but step 1 starts
    /// only on EnterMainUI, so an activation on a level-up leaves step 1 waiting.
    /// </summary>
    private void BuildGuide_9Data()
    {
        int step = 1;
        Step chap00 = new Step(m_objGuidesData["9"]);
        chap00.n32Step = step++;
        chap00.strId = "arenaGuide1";
        chap00.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_1" : "m_0_1";
        chap00.leftName = UserData.Instance.Info.NickName;
        chap00.opDialog = "Guide/White_Dialog";
        chap00.startCondition = GuideCondition.EnterMainUI;
        chap00.finishCondition = GuideCondition.Tap;
        m_objGuidesData["9"].AddStep(chap00);

        Step chap01 = new Step(m_objGuidesData["9"]);
        chap01.n32Step = step++;
        chap01.strId = "arenaGuide2";
        chap01.rightPerson = "106_0";
        chap01.rightName = m_strNpc_KaKaXi;
        chap01.opDialog = "Guide/White_Dialog";
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.Tap;
        m_objGuidesData["9"].AddStep(chap01);

        Step chap02 = new Step(m_objGuidesData["9"]);
        chap02.n32Step = step++;
        chap02.strId = "arenaGuide3";
        chap02.leftPerson = UserData.Instance.Info.Sex == 1 ? "f_0_2" : "m_0_2";
        chap02.leftName = UserData.Instance.Info.NickName;
        chap02.opDialog = "Guide/White_Dialog";
        chap02.startCondition = GuideCondition.None;
        chap02.finishCondition = GuideCondition.Tap;
        m_objGuidesData["9"].AddStep(chap02);

        Step chap03 = new Step(m_objGuidesData["9"]);
        chap03.n32Step = step++;
        chap03.opDialog = "Guide/ClickArenaButton_Dialog";
        chap03.startCondition = GuideCondition.None;
        chap03.finishCondition = GuideCondition.EnterArena;
        m_objGuidesData["9"].AddStep(chap03);

        Step chap04 = new Step(m_objGuidesData["9"]);
        chap04.n32Step = step++;
        chap04.strId = "arenaGuide5";
        chap04.rightPerson = "106_0";
        chap04.rightName = m_strNpc_KaKaXi;
        chap04.opDialog = "Guide/White_Dialog";
        chap04.startCondition = GuideCondition.None;
        chap04.finishCondition = GuideCondition.Tap;
        m_objGuidesData["9"].AddStep(chap04);

        Step chap05 = new Step(m_objGuidesData["9"]);
        chap05.n32Step = step++;
        chap05.strId = "arenaGuide6";
        chap05.rightPerson = "106_0";
        chap05.rightName = m_strNpc_KaKaXi;
        chap05.opDialog = "Guide/White_Dialog";
        chap05.startCondition = GuideCondition.None;
        chap05.finishCondition = GuideCondition.Tap;
        m_objGuidesData["9"].AddStep(chap05);

        Step chap06 = new Step(m_objGuidesData["9"]);
        chap06.n32Step = step++;
        chap06.opDialog = "Guide/ClickRankButton_Dialog";
        chap06.startCondition = GuideCondition.None;
        chap06.finishCondition = GuideCondition.EnterRankBattleInterface;
        m_objGuidesData["9"].AddStep(chap06);

        Step chap07 = new Step(m_objGuidesData["9"]);
        chap07.n32Step = step++;
        chap07.strId = "arenaGuide8";
        chap07.rightPerson = "106_0";
        chap07.rightName = m_strNpc_KaKaXi;
        chap07.opDialog = "Guide/White_Dialog";
        chap07.startCondition = GuideCondition.None;
        chap07.finishCondition = GuideCondition.Tap;
        m_objGuidesData["9"].AddStep(chap07);

        Step chap08 = new Step(m_objGuidesData["9"]);
        chap08.n32Step = step++;
        chap08.strId = "arenaGuide9";
        chap08.rightPerson = "106_0";
        chap08.rightName = m_strNpc_KaKaXi;
        chap08.opDialog = "Guide/White_Dialog";
        chap08.startCondition = GuideCondition.None;
        chap08.finishCondition = GuideCondition.Tap;
        m_objGuidesData["9"].AddStep(chap08);
    }

    /// <summary>
    /// Builds four steps. Step 1 pauses the wrapper of the LackOfCost event, and step 4 resumes its
    /// own wrapper when it stops.
    /// </summary>
    private void BuildGuide_10Data()
    {
        int step = 1;
        Step chap00 = new Step(m_objGuidesData["10"]);
        chap00.n32Step = step++;
        chap00.strId = "costguide01";
        chap00.opDialog = "Guide/Cost1_Dialog";
        chap00.startCondition = GuideCondition.LackOfCost;
        chap00.finishCondition = GuideCondition.Tap;
        chap00.bPauseUIonStart = true;
        m_objGuidesData["10"].AddStep(chap00);

        Step chap01 = new Step(m_objGuidesData["10"]);
        chap01.n32Step = step++;
        chap01.strId = "costguide02";
        chap01.opDialog = "Guide/Cost2_Dialog";
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.Tap;
        m_objGuidesData["10"].AddStep(chap01);

        Step chap02 = new Step(m_objGuidesData["10"]);
        chap02.n32Step = step++;
        chap02.strId = "costguide03";
        chap02.opDialog = "Guide/Cost2_Dialog";
        chap02.startCondition = GuideCondition.None;
        chap02.finishCondition = GuideCondition.Tap;
        m_objGuidesData["10"].AddStep(chap02);
        
        Step chap03 = new Step(m_objGuidesData["10"]);
        chap03.n32Step = step++;
        chap03.strId = "costguide04";
        chap03.opDialog = "Guide/Cost3_Dialog";
        chap03.startCondition = GuideCondition.None;
        chap03.finishCondition = GuideCondition.Tap;
        chap03.bResumeUIonFInish = true;
        m_objGuidesData["10"].AddStep(chap03);
    }
    /// <summary>
    /// Builds six steps. Step 5, which finishes on ClickRecieveAward, equals m_LogicFinish 5, so
    /// the fresh step goes to 6 before the closing dialogue.
    /// </summary>
    private void BuildGuide_14Data()
    {
        int step = 1;
        Step chap00 = new Step(m_objGuidesData["14"]);
        chap00.n32Step = step++;
        chap00.strId = "levelWelfareGuide1";
        chap00.rightPerson = "108_0";
        chap00.rightName = m_strNpc_ZiLaiYe;
        chap00.opDialog = "Guide/White_Dialog";
        chap00.startCondition = GuideCondition.EnterMainUI;
        chap00.finishCondition = GuideCondition.Tap;
		chap00.m_strTDTag = "guide_levelwelfare_start";
        m_objGuidesData["14"].AddStep(chap00);
        
        Step chap01 = new Step(m_objGuidesData["14"]);
        chap01.n32Step = step++;
        chap01.opDialog = "Guide/LevelWelfare1_Dialog";
        chap01.startCondition = GuideCondition.None;
        chap01.finishCondition = GuideCondition.EnterActivityUI;
        m_objGuidesData["14"].AddStep(chap01);

        Step chap02 = new Step(m_objGuidesData["14"]);
        chap02.n32Step = step++;
        chap02.opDialog = "Guide/LevelWelfare2_Dialog";
        chap02.startCondition = GuideCondition.None;
        chap02.finishCondition = GuideCondition.EnterWelfareUI;
        m_objGuidesData["14"].AddStep(chap02);

        Step chap03 = new Step(m_objGuidesData["14"]);
        chap03.n32Step = step++;
        chap03.opDialog = "Guide/LevelWelfare3_Dialog";
        chap03.startCondition = GuideCondition.None;
        chap03.finishCondition = GuideCondition.ClickLevelWelfare;
        m_objGuidesData["14"].AddStep(chap03);

        Step chap04 = new Step(m_objGuidesData["14"]);
        chap04.n32Step = step++;
        chap04.opDialog = "Guide/LevelWelfare4_Dialog";
        chap04.startCondition = GuideCondition.None;
        chap04.finishCondition = GuideCondition.ClickRecieveAward;
        chap04.m_strTDTag = "guide_levelwelfare_clickrecieve";
        m_objGuidesData["14"].AddStep(chap04);

        Step chap05 = new Step(m_objGuidesData["14"]);
        chap05.n32Step = step++;
        chap05.strId = "levelWelfareGuide2";
        chap05.rightPerson = "108_0";
        chap05.rightName = m_strNpc_ZiLaiYe;
        chap05.opDialog = "Guide/White_Dialog";
        chap05.startCondition = GuideCondition.None;
        chap05.finishCondition = GuideCondition.Tap;
        m_objGuidesData["14"].AddStep(chap05);
    }
#endregion
    /// <summary>
    /// True only when no guide is queued or running, prepared guides included.
    /// </summary>
    public bool IsShowActivityUI()
    {
        return m_queActiveGuides.Count == 0;
    }

    /// <summary>
    /// Static, so shared by every GuideSystem instance. A guide stays here until it finishes at the
    /// queue head, and its absence is what IsGuideComplete reports.
    /// </summary>
    public static Dictionary<string, Guide> m_objGuidesData = new Dictionary<string, Guide>();
    /// <summary>
    /// The head is the running guide; the others wait in the order they qualified, sorted by
    /// priority within one event.
    /// </summary>
    public static Queue<Guide> m_queActiveGuides = new Queue<Guide>();
    /// <summary>
    /// NPC display names, loaded in InitGuideData before the builders that read them.
    /// </summary>
    string m_strNpc_MuYeWan;
    string m_strNpc_ZiLaiYe;
    string m_strNpc_MingRen;
    string m_strNpc_KaKaXi;
    
    /// <summary>
    /// Set after the full guide set is built; InitGuideData returns early while it is set, and
    /// Clear resets it.
    /// </summary>
    bool m_bInit;
    /// <summary>
    /// Set when only the flashback guide was built. It lets OnEvent run although m_bInit stays
    /// false, and Clear leaves it unchanged.
    /// </summary>
    bool m_FlashbackInit;
    public GuideSystem()
    {
    }
    /// <summary>
    /// Builds the guide table once per Clear. While the flashback is incomplete it builds only
    /// guide "0" and leaves m_bInit false, so a later call builds the regular set. Otherwise each
    /// regular guide is built only while its stored fresh step is below a threshold, and guides
    /// "11", "12" and "13" only when the language table enables them and their UserSettings flag is
    /// unset.
    /// </summary>
    public void InitGuideData()
    {
        if (m_bInit)
            return;
        // Empties the static tables first, so the dictionary Adds below cannot collide with an
        // earlier build.
        Clear();
        m_strNpc_MuYeWan = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("muyewang");
        m_strNpc_ZiLaiYe = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("zilaiye");
        m_strNpc_MingRen = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("mingren");
        m_strNpc_KaKaXi = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("kakaxi");

        //Flashback battle before the main interface
        if (!MainInterface.S_IsCompletionFlash())
        {
            Guide flashbackGuide00 = new Guide();      
            flashbackGuide00.m_strGuideID = "0";
            flashbackGuide00.m_strPrevious = null;
            flashbackGuide00.m_n32Priority = 1;
            flashbackGuide00.AddCondition(GuideCondition.BattleDialogue);
            flashbackGuide00.m_strStartUIPath = null;
            // No step of guide "0" is numbered 8, so its logic-finish push is never reached, and
            // OnFinish returns early while the flashback is incomplete.
            flashbackGuide00.m_LogicFinish = 8;
            flashbackGuide00.m_StepMax = 8;
            flashbackGuide00.m_strTDTag = "flashback";
            m_objGuidesData.Add(flashbackGuide00.m_strGuideID, flashbackGuide00);
            BuildGuide_0Data();
            m_FlashbackInit = true;
        }
        else
        {
            // Example: a stored fresh step of 18 for guide "1" skips building it, so
            // IsGuideComplete("1") is true and guide "2" may start.
            if (UserData.Instance.Info.GetFreshStep("1") < 18)
            {
                //First Time in Battle Process
                Guide battleGuide00 = new Guide();
                battleGuide00.m_strGuideID = "1";
                battleGuide00.m_strPrevious = null;
                battleGuide00.m_n32Priority = 1;
                battleGuide00.AddCondition(GuideCondition.EnterMainUI);
                battleGuide00.m_strStartUIPath = "MainInterface/MainInterface";
                battleGuide00.m_LogicFinish = 18;
                battleGuide00.m_StepMax = 18;
                battleGuide00.m_strTDTag = "guide_battle";
                m_objGuidesData.Add(battleGuide00.m_strGuideID, battleGuide00);
                BuildGuide_1Data();
            }

            if (UserData.Instance.Info.GetFreshStep("2") < 16)
            {
                //First Time in Card and Rune group
                Guide cardRuneGuide = new Guide();
                cardRuneGuide.m_strGuideID = "2";
                // Waits for guide "1". The threshold of 16 equals m_LogicFinish, so once the push
                // to 17 is stored the guide is not built again.
                cardRuneGuide.m_strPrevious = "1";
                cardRuneGuide.m_n32Priority = 1;
                cardRuneGuide.AddCondition(GuideCondition.EnterMainUI);
                cardRuneGuide.AddCondition(GuideCondition.EnterMapUI);
                // The map layer path depends on the client language; "en" selects its own variant.
                if (GameClient.Instance.m_strLanguage == "en")
                {
                    cardRuneGuide.m_strStartUIPath = "MapStage/MapUI_en";
                }
                else
                {
                    cardRuneGuide.m_strStartUIPath = "MapStage/MapUI";
                }

                cardRuneGuide.m_LogicFinish = 16;
                cardRuneGuide.m_StepMax = 17;
                cardRuneGuide.m_strTDTag = "guide_setcardgroup";
                m_objGuidesData.Add(cardRuneGuide.m_strGuideID, cardRuneGuide);
                BuildGuide_2Data();
            }


            if (UserData.Instance.Info.GetFreshStep("3") < 18)
            {
                Guide upgradeGuide00 = new Guide();
                upgradeGuide00.m_strGuideID = "3";
                upgradeGuide00.m_strPrevious = null;
                // Priority 7 is also the minimum player level for this guide, through the level
                // test in Guide.OnEvent.
                upgradeGuide00.m_n32Priority = 7;
                upgradeGuide00.AddCondition(GuideCondition.UserLevelUP);
                upgradeGuide00.AddCondition(GuideCondition.EnterMainUI);
                upgradeGuide00.m_strStartUIPath = "MainInterface/MainInterface";
                upgradeGuide00.m_LogicFinish = 18;
                upgradeGuide00.m_StepMax = 18;
			    upgradeGuide00.m_strTDTag = "guide_strengthcard";
                m_objGuidesData.Add(upgradeGuide00.m_strGuideID, upgradeGuide00);
                BuildGuide_3Data();
            }

            // The guide is rebuilt while the stored value is below 9. The push at step 9 stores
            // 13, so the steps after it are not replayed in a later build.
            if (UserData.Instance.Info.GetFreshStep("4") < 9)
            {
                Guide fuwenGuide00 = new Guide();
                fuwenGuide00.m_strGuideID = "4";
                fuwenGuide00.m_strPrevious = null;
                fuwenGuide00.m_n32Priority = 6;
                fuwenGuide00.AddCondition(GuideCondition.UserLevelUP);
                fuwenGuide00.AddCondition(GuideCondition.EnterMainUI);
                fuwenGuide00.m_strStartUIPath = "MainInterface/MainInterface";
                fuwenGuide00.m_LogicFinish = 9;
                fuwenGuide00.m_StepMax = 13;
				fuwenGuide00.m_strTDTag = "guide_rune";
                m_objGuidesData.Add(fuwenGuide00.m_strGuideID, fuwenGuide00);
                BuildGuide_4Data();
            }

            if (UserData.Instance.Info.GetFreshStep("5") < 16)
            {
                Guide museGuide00 = new Guide();
                museGuide00.m_strGuideID = "5";
                museGuide00.m_strPrevious = null;
                museGuide00.m_n32Priority = 21;
                museGuide00.AddCondition(GuideCondition.UserLevelUP);
                museGuide00.AddCondition(GuideCondition.EnterMainUI);
                museGuide00.m_strStartUIPath = "MainInterface/MainInterface";
                museGuide00.m_LogicFinish = 16;
                museGuide00.m_StepMax = 16;
				museGuide00.m_strTDTag = "guide_muse";
				m_objGuidesData.Add(museGuide00.m_strGuideID, museGuide00);
                BuildGuide_5Data();
            }

            // Guide "6" needs guide "5" gone from the table and a player level of at least 21.
            if (UserData.Instance.Info.GetFreshStep("6") < 5)
            {
                Guide chipGuide = new Guide();
                chipGuide.m_strGuideID = "6";
                chipGuide.m_strPrevious = "5";
                chipGuide.m_n32Priority = 21;
                chipGuide.AddCondition(GuideCondition.GetPiece);
                chipGuide.m_LogicFinish = 5;
                chipGuide.m_StepMax = 5;
				chipGuide.m_strTDTag = "guide_pieces";
                m_objGuidesData.Add(chipGuide.m_strGuideID, chipGuide);
                BuildGuide_6Data();
            }

            // The maze guide needs guide "2" gone from the table; a priority of 1 sets no
            // practical level limit.
            if (UserData.Instance.Info.GetFreshStep("7") < 7)
            {
                Guide mazeGuide00 = new Guide();
                mazeGuide00.m_strGuideID = "7";
                mazeGuide00.m_strPrevious = "2";
                mazeGuide00.m_n32Priority = 1;
                mazeGuide00.AddCondition(GuideCondition.MazeStageUnlock);
                mazeGuide00.m_LogicFinish = 7;
                mazeGuide00.m_StepMax = 7;
				mazeGuide00.m_strTDTag = "guide_maze";
                m_objGuidesData.Add(mazeGuide00.m_strGuideID, mazeGuide00);
                BuildGuide_7Data();
            }

            if (UserData.Instance.Info.GetFreshStep("8") < 3)
            {
                Guide mazeStairsGuide = new Guide();
                mazeStairsGuide.m_strGuideID = "8";
                mazeStairsGuide.m_strPrevious = "7";
                mazeStairsGuide.m_n32Priority = 1;
                mazeStairsGuide.AddCondition(GuideCondition.MazeStairsExplore);
                mazeStairsGuide.m_LogicFinish = 3;
                mazeStairsGuide.m_StepMax = 3;
				mazeStairsGuide.m_strTDTag = "guide_mazestair";
                m_objGuidesData.Add(mazeStairsGuide.m_strGuideID, mazeStairsGuide);
                BuildGuide_8Data();
            }

            if (UserData.Instance.Info.GetFreshStep("9") < 9)
            {
                Guide arenaGuide = new Guide();
                arenaGuide.m_strGuideID = "9";
                arenaGuide.m_strPrevious = null;
                arenaGuide.m_n32Priority = 10;
                arenaGuide.AddCondition(GuideCondition.UserLevelUP);
                arenaGuide.AddCondition(GuideCondition.EnterMainUI);
                arenaGuide.m_strStartUIPath = "MainInterface/MainInterface";
                arenaGuide.m_LogicFinish = 9;
                arenaGuide.m_StepMax = 9;
				arenaGuide.m_strTDTag = "guide_pvp";
                m_objGuidesData.Add(arenaGuide.m_strGuideID, arenaGuide);
                BuildGuide_9Data();
            }

            if (UserData.Instance.Info.GetFreshStep("10")<4)
            {
                Guide costGuide = new Guide();
                costGuide.m_strGuideID = "10";
                costGuide.m_strPrevious = "2";
                costGuide.m_n32Priority = 1;
                costGuide.AddCondition(GuideCondition.LackOfCost);
                costGuide.m_LogicFinish = 4;
                costGuide.m_StepMax = 4;
                costGuide.m_strTDTag = "guide_cost";
                m_objGuidesData.Add(costGuide.m_strGuideID, costGuide);
                BuildGuide_10Data();
            }

            // The table value is parsed with int.Parse, and zero disables the guide.
            if (FunctionCtlSystem.m_objLanguageTable != null && FunctionCtlSystem.m_objLanguageTable.Contains("ticketGuide"))
            {
                bool isShow = (int.Parse(FunctionCtlSystem.m_objLanguageTable["ticketGuide"].ToString()) == 0) ? false : true;
                if (isShow && !UserSettings.HaveDoTicketBugGuide)
                {
                    Guide stoneGuide = new Guide();
                    stoneGuide.m_strGuideID = "11";
                    stoneGuide.m_strPrevious = "2";
                    stoneGuide.m_n32Priority = 2;
                    stoneGuide.AddCondition(GuideCondition.EnterMapUIForTicket);
                    if (GameClient.Instance.m_strLanguage == "en")
                    {
                        stoneGuide.m_strStartUIPath = "MapStage/MapUI_en";
                    }
                    else
                    {
                        stoneGuide.m_strStartUIPath = "MapStage/MapUI";
                    }
                    // m_LogicFinish 12 and m_StepMax 13, while the last step is numbered 14. By
                    // the time OnFinish runs, 13 is already stored, so it sends nothing.
                    stoneGuide.m_LogicFinish = 12;
                    stoneGuide.m_StepMax = 13;
                    stoneGuide.m_strTDTag = "guide_luckycard";
                    m_objGuidesData.Add(stoneGuide.m_strGuideID, stoneGuide);
                    BuildGuide_11Data();
                }
            }

            if(FunctionCtlSystem.m_objLanguageTable != null && FunctionCtlSystem.m_objLanguageTable.Contains("purchaseGuide"))
            {
                bool isShow = (int.Parse(FunctionCtlSystem.m_objLanguageTable["purchaseGuide"].ToString()) == 0) ? false : true;
                if (isShow && !UserSettings.HaveDoPurchaseGuide)
                {
                    Guide purchaseGuide = new Guide();
                    purchaseGuide.m_strGuideID = "12";
                    purchaseGuide.m_strPrevious = null;
                    purchaseGuide.m_n32Priority = 10;
                    purchaseGuide.AddCondition(GuideCondition.EnergyEmpty);
                    purchaseGuide.m_strStartUIPath = "MainInterface/MainInterface";
                    purchaseGuide.m_LogicFinish = 2;
                    purchaseGuide.m_StepMax = 2;
                    purchaseGuide.m_strTDTag = "guide_buyenergy";
                    m_objGuidesData.Add(purchaseGuide.m_strGuideID, purchaseGuide);
                    BuildGuide_12Data();
                }
            }

            if(FunctionCtlSystem.m_objLanguageTable != null && FunctionCtlSystem.m_objLanguageTable.Contains("rechargeGuide"))
            {
                bool isShow = (int.Parse(FunctionCtlSystem.m_objLanguageTable["rechargeGuide"].ToString()) == 0) ? false : true;
                if (isShow && !UserSettings.HaveDoRechargeGuide)
                {
                    Guide rechargeGuide = new Guide();
                    rechargeGuide.m_strGuideID = "13";
                    rechargeGuide.m_strPrevious = null;
                    rechargeGuide.m_n32Priority = 1;
                    rechargeGuide.AddCondition(GuideCondition.ClickRechageBtn);
                    rechargeGuide.m_strStartUIPath = "MainInterface/MainInterface";
                    rechargeGuide.m_LogicFinish = 6;
                    rechargeGuide.m_StepMax = 6;
					rechargeGuide.m_strTDTag = "guide_firstrecharge";
                    m_objGuidesData.Add(rechargeGuide.m_strGuideID, rechargeGuide);
                    BuildGuide_13Data();
                }
            }
            if (UserData.Instance.Info.GetFreshStep("14") < 5)
            {
                Guide levelWelfareGuide = new Guide();
                levelWelfareGuide.m_strGuideID = "14";
                levelWelfareGuide.m_strPrevious = null;
                levelWelfareGuide.m_n32Priority = 5;
                levelWelfareGuide.AddCondition(GuideCondition.UserLevelUP);
                levelWelfareGuide.AddCondition(GuideCondition.EnterMainUI);
                levelWelfareGuide.m_strStartUIPath = "MainInterface/MainInterface";
                levelWelfareGuide.m_LogicFinish = 5;
                levelWelfareGuide.m_StepMax = 6;
                levelWelfareGuide.m_strTDTag = "guide_levelwelfare";
                m_objGuidesData.Add(levelWelfareGuide.m_strGuideID, levelWelfareGuide);
                BuildGuide_14Data();
            }
            // Set only on the regular path, after every enabled guide has been built.
            m_bInit = true;
        }
    }

    /// <summary>
    /// Empties both static tables, enables control and clears m_bInit, so the next InitGuideData
    /// call rebuilds.
    /// </summary>
    public void Clear()
    {
        m_objGuidesData.Clear();
        m_queActiveGuides.Clear();
        UISystem.Instance.EnableControl(true);
        m_bInit = false;
    }
    /// <summary>
    /// Completion is absence from the table. A guide finished at the queue head, one never built
    /// because its fresh step reached the threshold or its flag is off, and an unknown id all
    /// return true.
    /// </summary>
    public bool IsGuideComplete(string guideID)
    {
        return !m_objGuidesData.ContainsKey(guideID);
    }
    public void RemoveGuide(string id)
    {
        m_objGuidesData.Remove(id);
    }
    public bool InAnyGuide
    {
        get { return m_queActiveGuides.Count > 0; }
    }
    /// <summary>
    /// Checks only the queue head, so a guide waiting behind it reports false.
    /// </summary>
    public bool InGuide(string guideID)
    {
        bool inGuide = false;
        if (m_queActiveGuides.Count > 0)
        {
            Guide current = m_queActiveGuides.Peek();
            inGuide = (current.m_strGuideID == guideID);
        }
        return inGuide;
    }
    /// <summary>
    /// Returns the head's zero-based list index, not Step.n32Step, or -1 when nothing is queued.
    /// For guide "3" on its edit-point step this returns 3, while that step's n32Step is 5.
    /// </summary>
    public int  CurrentGuideStep()
    {
        int step = -1;
        if (m_queActiveGuides.Count > 0)
        {
            Guide current = m_queActiveGuides.Peek();
            step = current.m_n32CurrStep;
        }
        return step;
    }
    /// <summary>
    /// Called from Guide.OnStepError after that guide's state has been reset.
    /// </summary>
    public void OnGuideError()
    {
        //return to root of UIStack
        UISystem.Instance.BacktoRoot();
    }

    /// <summary>
    /// Logs the response data only when the request succeeded without a network error.
    /// </summary>
    void OnAckEditFresh(Response res)
    {
        if (res.NetError || !res.Success)
            return;
        DebugLog.Log("EditFresh " + res.Data.ToJson());
    }

    /// <summary>
    /// Overload for events that carry no wrapper; steps started by them get a null wrapper and skip
    /// pause, control and resume.
    /// </summary>
    public void OnEvent(GuideCondition condition)
    {
        OnEvent(condition, null);
    }
    /// <summary>
    /// Single entry point for guide events, in three phases. It feeds the running guide at the
    /// queue head, collects newly qualifying guides sorted by priority, then activates queue heads
    /// until one keeps running. Step code also calls it from HttpClient, dialog and bonus
    /// callbacks, not only from UI code.
    /// </summary>
    public void OnEvent(GuideCondition condition, IUIWrapper wrapper)
    {
        
        // Either init path allows events; before both, events are logged and dropped.
        if (!m_bInit && !m_FlashbackInit)
        {
            DebugLog.LogError("Error: Receive event when GuideSystem is not Inited");
            return;
        }
        if (m_objGuidesData.Count == 0)
            return;
        if (m_queActiveGuides.Count > 0)
        {
            Guide current = m_queActiveGuides.Peek();
            // Only the head receives the event; queued guides behind it ignore events until they
            // reach the head.
            if (current.OnEvent(condition, wrapper) == Result.Finish)
            {
                // The guide is removed before the scan below, so guides naming it in m_strPrevious
                // can qualify on this same event, and the dictionary is not changed while it is
                // being enumerated.
                UISystem.Instance.EnableControl(true);
                m_queActiveGuides.Dequeue();
                m_objGuidesData.Remove(current.m_strGuideID);
            }
        }
        // Sorted by GuideComparer, so guides qualifying on one event are queued lowest priority
        // value first.
        SortList<Guide> newGuides = new SortList<Guide>(new GuideComparer());
        foreach (KeyValuePair<string, Guide> pair in m_objGuidesData)
        {
            // Running and already-queued guides are skipped, so no guide is queued twice.
            if (pair.Value.Active || pair.Value.Prepared)
                continue;
            // For an inactive guide, Active means it qualifies; it is only queued here, not
            // started.
            if (pair.Value.OnEvent(condition, wrapper) == Result.Active)
            {
                DebugLog.Log("Active Guide Id:" + pair.Key);
                newGuides.Add(pair.Value);
            }
        }
        foreach(Guide g in newGuides)
        {
            // Prepared marks a guide as queued but not started, for the skip above.
            g.Prepared = true;
            m_queActiveGuides.Enqueue(g);
        }
        // Activates queue heads with the current event until one keeps running. Example: guide "4"
        // queued on UserLevelUP activates with that condition; its step 1 waits for EnterMainUI,
        // so Activate returns Active and the loop stops with guide "4" running.
        while(m_queActiveGuides.Count > 0 && !m_queActiveGuides.Peek().Active)
        {
            // A guide whose steps all finish on entry is dequeued here, and the loop tries the
            // next head.
            if (m_queActiveGuides.Peek().Activate(condition, wrapper) == Result.Finish)
                m_queActiveGuides.Dequeue();
        }
        
    }
}
