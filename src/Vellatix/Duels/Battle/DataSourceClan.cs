/*
 * Exposes the clan of ClanController.instance and whether one exists. While enabled, it forwards
 * RankingController.OnRefresh as data-changed notifications.
 */
using System.Collections;
using Vellatix.Binding;
using Vellatix.Duels;

namespace Vellatix.Duels
{
public class DataSourceClan : DataSource
{
    public Clan clan
    {
        get
        {
            return ClanController.instance.clan;
        }
    }	

    public bool hasClan
    {
        get
        {
            return clan != null;
        }
    }	

    public bool isLoading
    {
        get
        {
            return true;
        }
    }	

    IEnumerator Start()
    {
        while(isLoading)
        {
            yield return null;   
        }
        OnDataChanged();
    }	

    void OnEnable()
    {
        // OnDataChanged is attached directly as the handler; OnDisable removes the same method
        // group.
        RankingController.OnRefresh += OnDataChanged;
    }

    void OnDisable()
    {
        RankingController.OnRefresh -= OnDataChanged;
    }	
}
}
