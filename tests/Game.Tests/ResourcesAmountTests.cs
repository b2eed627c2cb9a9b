using TimeManagerEngine;
using Xunit;

namespace Game.Tests
{
    public class ResourcesAmountTests
    {
        [Fact]
        public void EnoughCountsEverySlotAndWorkersOnlyTheWorkerSlots()
        {
            var have = new ResourcesAmount(3, 3, 3, 3) { worker = 1 };
            Assert.True(have.IsEnoughResources(new ResourcesAmount(3, 0, 0, 0) { worker = 1 }));
            Assert.False(have.IsEnoughResources(new ResourcesAmount { trouvaille = 1 }));
            Assert.False(have.IsEnoughResources(new ResourcesAmount { fireman = 1 }));
            Assert.True(have.IsEnoughWorkers(new ResourcesAmount(9, 9, 9, 9) { worker = 1 }));
            Assert.False(have.IsEnoughWorkers(new ResourcesAmount { wizard = 1 }));
        }

        [Fact]
        public void DecreaseTakesOffOnlyWhenEnoughUnlessForced()
        {
            var have = new ResourcesAmount(1, 5, 0, 0);
            Assert.False(have.DecreaseResources(new ResourcesAmount(2, 1, 0, 0), false));
            Assert.Equal(1, have.food);
            Assert.Equal(5, have.wood);

            Assert.False(have.DecreaseResources(new ResourcesAmount(2, 1, 0, 0), true));
            Assert.Equal(-1, have.food);
            Assert.Equal(4, have.wood);

            have.food = 0;
            Assert.True(have.DecreaseResources(new ResourcesAmount(0, 4, 0, 0), false));
            Assert.Equal(0, have.wood);
        }

        [Fact]
        public void WorkerSlotsSplitFromTheMaterials()
        {
            var cost = new ResourcesAmount(1, 2, 3, 4) { worker = 2, humorist = 1, trouvaille = 1 };
            Assert.Equal(new[] { ResourceType.Res_Worker, ResourceType.Res_Humorist }, cost.WorkersTypes);
            Assert.True(cost.haveWorkers);

            var workers = new ResourcesAmount(cost);
            workers.ResetAllButWorkers();
            Assert.Equal(2, workers[ResourceType.Res_Worker]);
            Assert.False(workers.IsEnoughResources(cost));
            Assert.Equal(0, workers.food + workers.trouvaille);

            Assert.Same(cost, cost.ResetWorkers());
            Assert.False(cost.haveWorkers);
            Assert.True(cost.haveResources);
            Assert.Equal(4, cost[3]);
            cost.Clear();
            Assert.False(cost.haveResources);
        }
    }
}
