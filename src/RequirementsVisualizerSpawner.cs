/*
 * For each showable error whose setting appears in settings, spawns one helper button per
 * recommended condition, all placed at helperPosition. Each button shows the requirements
 * visualizer for this object's rect and the whole settings list. Several recommended conditions
 * give several buttons at the same spot.
 */
using RDLevelEditor;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Spawns helper buttons that show a <see cref="LevelConditionVisualizer"/> for a list of settings.
/// </summary>
public class RequirementsVisualizerSpawner : MonoBehaviour
{
    public LevelConditionVisualizer requirementsVisualizer;
    public LevelErrorContainer levelErrorContainer;
    public List<LevelSettingName> settings;
    [Space]
    public GameObject levelSettingsHelper;
    public Vector2 helperPosition;

    private RectTransform rectTransform;

    void Awake()
    {
        // Cached in Awake, so it is ready when Start parents and positions the helpers.
        rectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        foreach (SettingErrorLocalization error in levelErrorContainer.showableErrors)
        {
            if (settings.Contains(error.settingName))
            {
                foreach (SettingCondition condition in error.errors)
                {
                    if (condition.recommended)
                    {
                        GameObject helper = Instantiate(levelSettingsHelper, rectTransform);
                        helper.GetComponent<RectTransform>().anchoredPosition = helperPosition;
                        helper.GetComponent<Button>().onClick.AddListener(() => requirementsVisualizer.Show(rectTransform, settings));
                    }
                }
            }
        }
    }
}
