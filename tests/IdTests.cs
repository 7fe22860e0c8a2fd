/*
 * Checks that obj_id.SetID with an empty string produces a ten-character alphanumeric id, distinct
 * across fifty objects, and keeps a non-empty id as given.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class IdTests : EngineTest
{
    [Fact]
    public void EmptyIdGetsDistinctTenCharacterIdsAndGivenIdIsKept()
    {
        const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        var ids = Enumerable.Range(0, 50).Select(i =>
        {
            obj_id o = new GameObject("o" + i).AddComponent<obj_id>();
            o.SetID(string.Empty);
            return o.id;
        }).ToList();

        Assert.All(ids, id => Assert.True(id.Length == 10 && id.All(alphabet.Contains)));
        // The distinct count equals the list count only when no two of the fifty ids collide.
        Assert.Equal(ids.Count, ids.Distinct().Count());

        obj_id given = new GameObject("g").AddComponent<obj_id>();
        given.SetID("abc");
        Assert.Equal("abc", given.id);
    }
}
