/*
 * Keeps fish records, each an id, a name and a weight, in the one FishData instance from
 * SingletonSc. AddFish appends a record and FindFish returns a record's name and weight by id.
 */
using System.Collections.Generic;

class FIshInfo
{
    private int _CpId;
    private string _Name;
    private int _Weight;

    public int CpId
    {
        get { return _CpId; }
    }

    public string Name
    {
        get { return _Name; }
    }

    public int Weight
    {
        get { return _Weight; }
    }

    public FIshInfo()
    {
        _CpId = 0;
        _Name = "";
        _Weight = 0;
    }
    public FIshInfo(int InID, string InName, int InWeight)
    {
        _CpId = InID;
        _Name = InName;
        _Weight = InWeight;
    }
}

public class FishData : SingletonSc<FishData>
{
    List<FIshInfo> listFish = new List<FIshInfo>();

    

    public void AddFish(int InCpid, string InName, int InWeight)
    {
        listFish.Add(new FIshInfo(InCpid, InName, InWeight));
    }

    public (string,int) FindFish(int cid)
    {
        // Find returns the first record with this id. It returns null when there is no match, so
        // the id must have been added first.
        FIshInfo Finfo = listFish.Find(x => x.CpId == cid);
        string name = Finfo.Name;
        int weight = Finfo.Weight;

        return (name,weight);
    }
}
