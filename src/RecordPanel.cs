/*
 * Shows the best-time lists for the Junior, Senior and Expert modes, fetched from
 * RecordManager.Instance.GetRecord. Each list is rendered as cloned text rows under that mode's
 * layout. Rows are built only on the first Show, and later calls just reactivate the panel.
 * Clicking the panel's own Button hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecordPanel : MonoBehaviour
{
    public GameObject m_TxtTemplate;
    public GameObject m_JuniorLayout;
    public GameObject m_SeniorLayout;
    public GameObject m_ExpertLayout;
    bool m_Init;
    public void Show()
    {
        gameObject.SetActive(true);
        if (m_Init)
        {
            return;
        }

        List<int> juniorTimes = RecordManager.Instance.GetRecord(EGameMode.Junior);
        UpdateRecord(juniorTimes, m_JuniorLayout);

        List<int> seniorTimes = RecordManager.Instance.GetRecord(EGameMode.Senior);
        UpdateRecord(seniorTimes, m_SeniorLayout);

        List<int> expertTimes = RecordManager.Instance.GetRecord(EGameMode.Expert);
        UpdateRecord(expertTimes, m_ExpertLayout);
        m_Init = true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void UpdateRecord(List<int> records, GameObject parentGo)
    {
        for (int i = 0; i < records.Count; i++)
        {
            GameObject go = Instantiate(m_TxtTemplate);
            go.SetActive(true);
            go.transform.SetParent(parentGo.transform);
            go.transform.localScale = Vector3.one;
            // Rows are numbered from 1, and each time in seconds is split into minutes and
            // seconds, so 125 shows as 2 and 5.
            go.GetComponent<Text>().text = string.Format("{0}、{1}", i + 1, FormatTimeSeconds(records[i]));
        }
        RectTransform layout = parentGo.GetComponent<RectTransform>();
        RectTransform txt = m_TxtTemplate.GetComponent<RectTransform>();
        // The layout height is one template row more than the record count, so 3 records give 4
        // row heights and an empty list still gets one.
        layout.sizeDelta = new Vector2(layout.sizeDelta.x, (records.Count+1) * txt.rect.height);
    }

    string FormatTimeSeconds(int passTime)
    {
        int minute = passTime / 60;
        int second = passTime % 60;
        return string.Format("{0}分{1}秒", minute, second);
    }

    private void Awake()
    {
        gameObject.SetActive(false);

        GetComponent<Button>().onClick.AddListener(()=> {
            Hide();
        });
    }
}
