/*
 * Holds up to 20 pending resources for a machine, each stored as its own one-unit Resource, in
 * arrival order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class MachineQueue : MonoBehaviour
{
    const int QUEUE_LIMIT = 20;
    public Queue queue = new Queue();

    public void AddToQueue(Resource res) {
        // Entries past the limit are silently dropped; adding quantity 25 to an empty queue keeps
        // 20.
        if (queue.Count < QUEUE_LIMIT) {
            queue.Enqueue(new Resource(res.value, res.cost, 1, res.isUnlocked, res.id, res.name, res.fromMachine, res.fromResource));
        }
    }

    public void AddResourcesToQueue(Resource[] resources) {
        foreach (Resource resource in resources) {
            AddToQueue(resource);
        }
    }

    public void AddResourcesToQueue(Resource res, int quantity) {
        for (int i = 1; i <= quantity; i++) {
            AddToQueue(res);
        }
    }

    public Resource NextResourceInQueue() {
        // Throws on an empty queue, so callers check QueueSize first.
        return (Resource)queue.Dequeue();
    }

    public int QueueSize() {
        return queue.Count;
    }

    public Resource[] GetNextResourcesInQueue(int count) {
        Resource[] resources = new Resource[count];
        // Fills from the front; asking for 3 with 2 queued gives [a, b, null].
        for (int i = 0; i< count; i++) {
            if (queue.ToArray().ElementAtOrDefault(i) != null) {
                resources[i] = (Resource)queue.ToArray().ElementAt(i);
            }
            else {
                break;
            }
        }
        return resources;
    }

    public Resource[] GetQueue() {
        // Returns a separate array in dequeue order; later queue changes do not alter it.
        Resource[] resources = new Resource[queue.Count];
        for (int i = 0; i < queue.Count; i++) {
            resources[i] = (Resource)queue.ToArray().ElementAt(i);
        }
        return resources;
    }

    public void ClearQueue() {
        queue.Clear();
    }
}
