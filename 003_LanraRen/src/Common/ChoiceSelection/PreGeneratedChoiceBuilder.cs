/*
 * Option builder that ignores the context and yields the one option it was constructed with, the
 * same instance on every call.
 */
using System.Collections;
using System.Collections.Generic;
using LanraRen.BakuEngine.Utils;

namespace LanraRen.Common.ChoiceSelection {
    public class PreGeneratedChoiceBuilder : IChoiceBuilder {
        public IChoiceOption option;

        public PreGeneratedChoiceBuilder(IChoiceOption option) {
            this.option = option;
        }

        public IEnumerable<IChoiceOption> BuildOptions(CallbackContext context) {
            return new[] {option};
        }
    }
}
