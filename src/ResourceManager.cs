/*
 * Tracks the level's credits and argellium as Resource entries and notifies subscribers whenever
 * an amount changes. Initialize must run before any other call, since lookups search the list it
 * fills. It appends without clearing, so a second call adds duplicate entries, and lookups return
 * the first match.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Resource
{
    public ResourceType Type;
    public int CurrentAmount;
    public int MaxAmount;

    public Resource(ResourceType type, int current, int max) {
        Type = type;
        CurrentAmount = current;
        MaxAmount = max;
    }
}

public class ResourceManager : MonoSingleton<ResourceManager>
{
    private ResourceChangedDelegate resourceChangedDelegate = null;
    private List<Resource> resources = new List<Resource>();

    /// <summary>
    /// Credits start full at the level's value. Argellium starts at the sum of all mine counts; for
    /// example, mines of 100 and 50 give 150.
    /// </summary>
    public void Initialize(LevelBase level)
    {
        int credits = level.Credits;
        int maxArgellium = 0;
        foreach (LevelArgelliumMineInfo argelliumMine in level.BalanceInfo.ArgelliumMines) {
            maxArgellium += argelliumMine.Count;
        }

        resources.Add(new Resource(ResourceType.Credits, credits, credits));
        resources.Add(new Resource(ResourceType.Argellium, maxArgellium, maxArgellium));
    }

    /// <summary>
    /// The new subscriber is called at once with every current resource, so it starts in sync;
    /// existing subscribers are not called.
    /// </summary>
    public void AddResourceChangedDelegate(ResourceChangedDelegate resourceDelegate)
    {
        if (resourceDelegate != null) {
            resourceChangedDelegate += resourceDelegate;

            foreach (Resource resource in resources) {
                resourceDelegate(resource);
            }
        }
    }

    public void RemoveResourceChangedDelegate(ResourceChangedDelegate resourceDelegate)
    {
        if (resourceDelegate != null) {
            resourceChangedDelegate -= resourceDelegate;
        }
    }

    public Resource GetResource(ResourceType resourceType)
    {
        foreach (Resource resource in resources) {
            if (resource.Type == resourceType) {
                return resource;
            }
        }

        Debug.LogError(null);
        return null;
    }

    public void AddResourceAmount(ResourceType resourceType, int amount)
    {
        ChangeResourceAmount(resourceType, amount);
    }

    public void RemoveResourceAmount(ResourceType resourceType, int amount)
    {
        ChangeResourceAmount(resourceType, -amount);
    }

    /// <summary>
    /// A zero change does nothing and fires no event. The result is clamped at 0, so 30 − 50 gives
    /// 0. There is no clamp at MaxAmount, so adding can go past it. A negative amount passed to
    /// RemoveResourceAmount adds to the resource.
    /// </summary>
    private void ChangeResourceAmount(ResourceType resourceType, int amountToChange)
    {
        if (amountToChange != 0) {
            Resource resource = GetResource(resourceType);
            resource.CurrentAmount = Mathf.Max(0, resource.CurrentAmount + amountToChange);
            OnResourceChanged(resource);
        }
    }

    /// <summary>
    /// An amount equal to neededAmount counts as enough.
    /// </summary>
    public bool IsEnoughResource(ResourceType resourceType, int neededAmount)
    {
        Resource resource = GetResource(resourceType);
        return resource.CurrentAmount >= neededAmount;
    }

    private void OnResourceChanged(Resource resource)
    {
        if (resourceChangedDelegate != null) {
            resourceChangedDelegate(resource);
        }
    }
}
