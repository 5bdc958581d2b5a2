-- Portraits per gender, kindred and type (heroPortrait). RaceName/TypeName equal the race/type Name.
heroPortrait{ Gender="Male", RaceName="Arkhamite", TypeName="Detective", ImagePaths={ "ip:Portrait_1.png" } }
heroPortrait{ Gender="Female", RaceName="Arkhamite", TypeName="Detective", ImagePaths={ "ip:Portrait_2.png" } }
heroPortrait{ Gender="Male", RaceName="Arkhamite", TypeName="Professor", ImagePaths={ "ip:Portrait_1.png" } }
heroPortrait{ Gender="Female", RaceName="Arkhamite", TypeName="Professor", ImagePaths={ "ip:Portrait_2.png" } }
heroPortrait{ Gender="Male", RaceName="Innsmouther", TypeName="Detective", ImagePaths={ "ip:Portrait_1.png" } }
heroPortrait{ Gender="Female", RaceName="Innsmouther", TypeName="Detective", ImagePaths={ "ip:Portrait_2.png" } }
heroPortrait{ Gender="Male", RaceName="Innsmouther", TypeName="Professor", ImagePaths={ "ip:Portrait_1.png" } }
heroPortrait{ Gender="Female", RaceName="Innsmouther", TypeName="Professor", ImagePaths={ "ip:Portrait_2.png" } }
