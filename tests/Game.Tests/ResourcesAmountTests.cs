/*
 * Checks which slots count towards having enough resources or workers, and that a decrease only
 * changes anything when there is enough.
 */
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
            // The held amount has no trouvaille or fireman, so asking for one fails even though
            // every other slot is covered.
            Assert.False(have.IsEnoughResources(new ResourcesAmount { trouvaille = 1 }));
            Assert.False(have.IsEnoughResources(new ResourcesAmount { fireman = 1 }));
            // IsEnoughWorkers ignores the 9s in the four resource slots and compares only worker
            // slots such as worker and wizard.
            Assert.True(have.IsEnoughWorkers(new ResourcesAmount(9, 9, 9, 9) { worker = 1 }));
            Assert.False(have.IsEnoughWorkers(new ResourcesAmount { wizard = 1 }));
        }

        [Fact]
        public void DecreaseTakesOffOnlyWhenEnough()
        {
            var have = new ResourcesAmount(1, 5, 0, 0);
            Assert.False(have.DecreaseResources(new ResourcesAmount(2, 1, 0, 0), false));
            Assert.Equal(1, have.food);
            Assert.Equal(5, have.wood);

            Assert.True(have.DecreaseResources(new ResourcesAmount(0, 4, 0, 0), false));
            Assert.Equal(1, have.wood);
        }
    }
}
