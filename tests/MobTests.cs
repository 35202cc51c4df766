// MobAnimator: far dogs as quads of its mesh, near ones as models.
using GalnoLor;
using UnityEngine;
using Xunit;

public class MobTests : DogTest
{
	[Fact]
	public void FarDogIsQuad_NearDogGetsModelWithNamedCollidersAndClips_OnGround()
	{
		MobAnimator mob = Kordon(new Vector3(600f, Ground, 1300f));
		Transform player = PlayerManager.Instance.transform;
		Agent d = New(AgentTypes.DogNormal);
		// Each agent owns four vertices of the shared mesh, starting at 4 * id.
		int q = 4 * (int)d.id;
		Application.RunFor(3f);
		Assert.True(d.moving);
		Mesh mesh = mob.filter.sharedMesh;
		Vector3[] v = mesh.vertices;
		// The quad's centre, midway between its first and last vertex, stays within 8 units of the
		// dog, and the quad is 2 tall.
		Near(d.GetPosition(), (v[q] + v[q + 3]) * 0.5f, 8f);
		Assert.Equal(2f, v[q + 1].y - v[q].y, 3);
		// uv.x times 80 is the animation entry, eight per clip, so dividing by 8 gives anim.
		Assert.Equal(d.anim, Mathf.RoundToInt(mesh.uv[q].x * 80f) / 8);
		Assert.Equal(1.2f, mesh.colors[q].g, 3);
		Assert.Equal(0.256f, mesh.colors[q].b, 3);
		player.position = d.GetPosition() + new Vector3(8f, 0f, 0f);
		Assert.True(Until(() => d.obj != null, 2f));
		GameObject o = d.obj;
		Assert.Equal("Dog2(Clone)", o.name);
		AgentModel m = o.GetComponent<AgentModel>();
		Assert.Equal(d.id + "_HeadCollider", m.headCollider.name);
		Assert.Equal(d.id + "_SpineCollider", m.spineCollider.name);
		Assert.Equal("Agent", m.headCollider.tag);
		Assert.True(Until(() => o.animation.IsPlaying("a" + d.anim), 1f));
		Application.RunFor(1f);
		Near(HeightMapManager.Instance.GetPoint(d.GetPosition()), o.transform.position, 2f);
		Assert.Equal(Ground, o.transform.position.y, 3);
		// Once the model is shown, the quad's first vertex is parked at (-100, -5, -100).
		Near(new Vector3(-100f, -5f, -100f), mob.filter.sharedMesh.vertices[q]);
		d.OnHit(1000f, HitType.Wound, uint.MaxValue);
		Assert.True(Until(() => o.animation.IsPlaying("a9"), 1f));
		Assert.Same(Animations.instance.anims[9], o.animation.clip);
		// Back far away, the model is deleted.
		player.position = new Vector3(600f, Ground, 1300f);
		Assert.True(Until(() => o == null, 2f));
	}
}
