/*
 * Drives a four-phase tutorial whose steps are child objects: each child of the "GuidedTutorial"
 * object is a phase, and phases 1 and 4 also hold ordered sub-step children. phase and subPhase
 * are 1-based and persisted in PlayerPrefs. PhaseSelector shows them by hiding every phase and
 * activating the current one. NextStep advances the pair and reaches phase 5 after the third step
 * of phase 4, where nothing more is shown. EnableCurrentStep and DisableCurrentStep toggle only
 * the current step's object and leave the others as they are.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuidedTutorial : MonoBehaviour
{
    private int phase;
    private int subPhase;
    private bool isOver;
    private Data data;
    private UIManager uiManager;
    private GameObject guidedTutorial;
    private List<GameObject> phases;
    private List<GameObject> subPhasesOfPhase1;
    private List<GameObject> subPhasesOfPhase4;

    private void Start()
    {
        uiManager = GameObject.Find("UI").GetComponent<UIManager>();
        guidedTutorial = GameObject.Find("GuidedTutorial");
        data = GameObject.Find("Game").GetComponent<Data>();
        phases = new List<GameObject>();
        subPhasesOfPhase1 = new List<GameObject>();
        subPhasesOfPhase4 = new List<GameObject>();

        // Phase order is the sibling order under GuidedTutorial, and at least four children are
        // needed because indices 0 and 3 are read next.
        foreach (Transform child in guidedTutorial.transform)
        {
            phases.Add(child.gameObject);
        }

        foreach (Transform child in phases[0].transform)
        {
            subPhasesOfPhase1.Add(child.gameObject);
        }

        foreach (Transform child in phases[3].transform)
        {
            subPhasesOfPhase4.Add(child.gameObject);
        }

        // Only the saved phase is restored; the saved sub-step is not read here, so a resumed
        // phase always starts at its first sub-step.
        if (PlayerPrefs.HasKey("GUIDED_TUTORIAL_PHASE"))
        {
            SetGuidedTutorialValues(PlayerPrefs.GetInt("GUIDED_TUTORIAL_PHASE"), 1);
        }
        else
        {
            SetGuidedTutorialValues(1, 1);
        }
    }

    public void StartGuidedTutorial()
    {
        // Only saved values change here; the running phase and subPhase stay as they are until
        // SetGuidedTutorialValues is called or Start runs again.
        PlayerPrefs.SetInt("GUIDED_TUTORIAL_PHASE", 1);
        PlayerPrefs.SetInt("GUIDED_TUTORIAL_SUBPHASE", 1);
        data.SetFirstTime();
    }

    public void SetGuidedTutorialValues(int phase, int subPhase)
    {
        this.phase = phase;
        this.subPhase = subPhase;
        PlayerPrefs.SetInt("GUIDED_TUTORIAL_SUBPHASE", subPhase);
        PhaseSelector();
    }

    public void NextStep()
    {
        // Phase 1 advances only after its eighth sub-step and phase 4 only after its third, while
        // phases 2 and 3 have one step each. Switching phases sets subPhase to 0 so the shared
        // increment below lands on 1. For example, phase 1 sub-step 8 becomes phase 2 sub-step 1,
        // and phase 1 sub-step 3 becomes sub-step 4.
        if (this.phase == 1 && this.subPhase == 8)
        {
            this.phase++;
            this.subPhase = 0;
            PlayerPrefs.SetInt("GUIDED_TUTORIAL_PHASE", 2);
        }
        else if (this.phase == 2)
        {
            this.phase++;
            this.subPhase = 0;
            PlayerPrefs.SetInt("GUIDED_TUTORIAL_PHASE", 3);
        }
        else if (this.phase == 3)
        {
            this.phase++;
            this.subPhase = 0;
            PlayerPrefs.SetInt("GUIDED_TUTORIAL_PHASE", 4);
        }
        else if (this.phase == 4 && this.subPhase == 3)
        {
            // subPhase is not reset here, so it becomes 4 and is saved, but the phase check below
            // keeps PhaseSelector from using it.
            this.phase++;
            DeactivateAllPhases();
            PlayerPrefs.SetInt("GUIDED_TUTORIAL_PHASE", 5);
        }

        this.subPhase++;
        PlayerPrefs.SetInt("GUIDED_TUTORIAL_SUBPHASE", this.subPhase);

        if (this.phase <= 4)
        {
            PhaseSelector();
        }
    }

    public void EnableCurrentStep()
    {
        if (!isOver)
        {
            switch (this.phase)
            {
                case 1:
                    // Sub-step lists are 0-based, hence subPhase - 1; phase 5 matches no case, so
                    // nothing happens.
                    subPhasesOfPhase1[this.subPhase - 1].SetActive(true);
                    break;
                case 2:
                    phases[1].SetActive(true);
                    break;
                case 3:
                    phases[2].SetActive(true);
                    break;
                case 4:
                    subPhasesOfPhase4[this.subPhase - 1].SetActive(true);
                    break;
            }
        }
    }

    public void DisableCurrentStep()
    {
        if (!isOver)
        {
            switch (this.phase)
            {
                case 1:
                    subPhasesOfPhase1[this.subPhase - 1].SetActive(false);
                    break;
                case 2:
                    phases[1].SetActive(false);
                    break;
                case 3:
                    phases[2].SetActive(false);
                    break;
                case 4:
                    subPhasesOfPhase4[this.subPhase - 1].SetActive(false);
                    break;
            }
        }
    }

    private void PhaseSelector()
    {
        switch (this.phase)
        {
            case 1:
                Phase1(this.subPhase);
                break;
            case 2:
                Phase2();
                break;
            case 3:
                Phase3();
                break;
            case 4:
                Phase4(this.subPhase);
                break;
        }
    }

    private void DeactivateAllPhases()
    {
        foreach (GameObject phase in phases)
        {
            phase.SetActive(false);
        }
    }

    private void DeactivateAllSubPhases(int phase)
    {
        GameObject[] subPhases;

        switch (phase)
        {
            case 1:
                subPhases = subPhasesOfPhase1.ToArray();
                break;
            case 4:
                subPhases = subPhasesOfPhase4.ToArray();
                break;
            default:
                subPhases = new GameObject[1];
                break;
        }

        foreach (GameObject subPhase in subPhases)
        {
            subPhase.SetActive(false);
        }
    }

    private void Phase1(int subPhase)
    {
        // Everything is hidden first so that only the phase container and one sub-step end up
        // active.
        DeactivateAllPhases();
        DeactivateAllSubPhases(1);
        phases[0].SetActive(true);

        // Sub-step n shows list entry n - 1; values outside 1 to 8 leave only the phase container
        // visible.
        switch (subPhase)
        {
            case 1:
                subPhasesOfPhase1[0].SetActive(true);
                break;
            case 2:
                subPhasesOfPhase1[1].SetActive(true);
                break;
            case 3:
                subPhasesOfPhase1[2].SetActive(true);
                break;
            case 4:
                subPhasesOfPhase1[3].SetActive(true);
                break;
            case 5:
                subPhasesOfPhase1[4].SetActive(true);
                break;
            case 6:
                subPhasesOfPhase1[5].SetActive(true);
                break;
            case 7:
                subPhasesOfPhase1[6].SetActive(true);
                break;
            case 8:
                subPhasesOfPhase1[7].SetActive(true);
                break;
        }
    }

    private void Phase2()
    {
        DeactivateAllPhases();
        phases[1].SetActive(true);
    }

    private void Phase3()
    {
        DeactivateAllPhases();
        phases[2].SetActive(true);
    }

    private void Phase4(int subPhase)
    {
        DeactivateAllPhases();
        DeactivateAllSubPhases(4);
        phases[3].SetActive(true);

        switch (subPhase)
        {
            case 1:
                subPhasesOfPhase4[0].SetActive(true);
                // The first step of phase 4 also tells the UI manager that the tutorial's UI is
                // closed.
                uiManager.SetIsUIOpen(false, "GUIDED_TUTORIAL");
                break;
            case 2:
                subPhasesOfPhase4[1].SetActive(true);
                break;
            case 3:
                subPhasesOfPhase4[2].SetActive(true);
                break;
        }
    }
}
