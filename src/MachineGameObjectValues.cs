/*
 * Plain container with only public fields and an empty constructor. It holds the state of one
 * placed machine: grid and world position, rotation, timers, limits, its selected blueprint or
 * resources, and its machine type record.
 */
using System.Collections.Generic;
using UnityEngine;

public class MachineGameObjectValues
{
    public float actionTime, rotation, positionX, positionY;
    public int gameGridPositionX, gameGridPositionY, oneDirectionLimit, twoDirectionLimit, threeDirectionLimit;
    public int spawnQuantity;

    public float spawnTimer;
    public float timeSinceLastResource;
    public Machine machine;

    public Blueprint blueprintSelected;
    public Resource[] resourcesSelected;

    public List<Resource> resources;

    public MachineGameObjectValues()
    {
    }
}
